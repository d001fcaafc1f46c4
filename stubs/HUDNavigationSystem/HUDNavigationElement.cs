// Stand-in for Sickscore's HUD navigation element: a component marking an object on the HUD, nothing more.
using UnityEngine;

namespace SickscoreGames.HUDNavigationSystem
{
    public class HUDNavigationElement : MonoBehaviour
    {
    }
}
