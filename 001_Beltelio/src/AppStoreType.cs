/*
 * Names the store a build targets; unspecified is the zero default.
 */
using UnityEngine;

public enum AppStoreType
{
    unspecified,
    googleplay,
    amazon,
    other,
}
