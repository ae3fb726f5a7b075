/*
 * Two keyboard styles, named wasd and zqsd.
 */
using UnityEngine;

public enum KeyboardStyle
{
    wasd,
    zqsd
};
