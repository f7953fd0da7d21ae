/*
 * Declares achievement identifiers; maxValue is listed last, so its integer value equals the
 * number of entries before it.
 */
using UnityEngine;


[System.Serializable]
public enum AchievementIDs {
    melonPopper,
    skullCracker,
    miseryLovesCompany,
    flushedDown,
    howThe,
    friendOrFoe,
    theSurgeon,
    thePerfectionist,
    chainReaction,
    itemUser,
    magnumFiesta,
    feelTheRush,
    tooMuchCaffeine,
    bigZeroFGiven,
    letThemIn,
    noOneLeftBehind,
    itsGettingTightHere,
    massDriver,
    theMan,
    maxValue
}
