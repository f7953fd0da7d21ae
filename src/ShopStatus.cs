/*
 * Declares the shop's screen states and the three supply items the shop screens work with.
 */
using UnityEngine;


[System.Serializable]
public enum ShopStatus {
    shopMenu,
    weaponSelect,
    customize,
    supplies,
    moreCash,
    mainMenu,
    credits,
    settings,
    highScore,
    notification,
}


[System.Serializable]
public enum itemSupply {
    magnum,
    reflex,
    adrenaline,
}
