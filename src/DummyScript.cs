/*
 * Tags its object Enemy on start and fills health up to maximumHealth.
 */
using UnityEngine;

public class DummyScript : MonoBehaviour
{
    public float health;
    public float maximumHealth;
    public bool isBlocking;
    
    void Start()
    {
        gameObject.tag = "Enemy";
        health = maximumHealth;
    }
}
