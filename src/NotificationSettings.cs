/*
 * A data asset of a title and a list of three-part message texts that OfflineEarningsCalculations
 * picks from at random to build scheduled notifications.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class NotificationSettings : ScriptableObject {
    public string Title;

    public List<NotificationContext> Contexts;
}

[Serializable]
public struct NotificationContext {
    public string FirstPart;
    public string SecondPart;
    public string ThirdPart;

    /// <summary>
    /// Only the first part is returned, so the other two parts never show up in logs or inspectors
    /// that use ToString.
    /// </summary>
    public override string ToString() {
        return FirstPart;
    }
}
