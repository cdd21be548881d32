/*
 * Declares the five anatomy view types and a shared static view value that starts at Skin.
 */
using UnityEngine;

public static class AnatomyViewData
{
    public enum ViewTypes
    {
        Skin,
        MusclesColor,
        MusclesGrey,
        Silhouette,
        VolumeBoxes
    }
    public static ViewTypes currentViewType = ViewTypes.Skin;
    
}
