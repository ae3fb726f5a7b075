/*
 * Component holding one inspector-set string, Requirement, which nothing here reads.
 */
using UnityEngine;

public class DemoRequirement : MonoBehaviour
{
    public string Requirement;
}
