/*
 * Pairs a GameObject with an integer percentage weight, which GetRandomObject adds up cumulatively
 * when it rolls.
 */
using UnityEngine;

[System.Serializable]
public class RandomObjectWeighted
{
    public RandomObjectWeighted(GameObject newObj, int newChancePercentage)
    {
        this.obj = newObj;
        this.chancePercentage = newChancePercentage;
    }

    public GameObject obj;
    public int chancePercentage;

}
