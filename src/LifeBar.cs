/*
 * Holds red and green sprite references for a life bar; Start and Update do nothing.
 */
using UnityEngine;

public class LifeBar : MonoBehaviour
{
    public tk2dSprite Red;
    public tk2dSprite Green;

    private void Start()
    {
    }

    private void Update()
    {
    }
}
