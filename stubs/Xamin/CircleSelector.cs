// Stand-in for Xamin's circle selector (the weapon wheel) and its buttons: opening shows the wheel's
// buttons, closing hides them.
using System.Collections.Generic;
using UnityEngine;

namespace Xamin
{
    public class CircleSelector : MonoBehaviour
    {
        public List<GameObject> Buttons = new List<GameObject>();

        public void Open() => Buttons.ForEach(b => b.SetActive(true));

        public void Close() => Buttons.ForEach(b => b.SetActive(false));
    }

    public class Button : MonoBehaviour
    {
        public Sprite image;
    }
}
