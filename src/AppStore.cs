/*
 * Lists store targets, each pinned to an explicit integer value.
 */
using System;
using UnityEngine;

[Serializable]
public enum AppStore
{
    /// <summary>
    /// Zero, so any unassigned AppStore value defaults to bakno.
    /// </summary>
    bakno = 0,
    MacAppStore = 1,
    iOSAppStore = 2,
    Google = 3,
    Amazon = 4,
    Samsung = 5,
    TresDm = 6,
    Unlocked = 7,
    Steam = 8
}
