/*
 * Keeps a live count of enabled instances across the class.
 */
using UnityEngine;

public class SugarCookie : Block {

    public static int TotalCount { get; private set; }

    void OnEnable() {
        ++TotalCount;
    }

    void OnDisable() {
        --TotalCount;
    }
}
