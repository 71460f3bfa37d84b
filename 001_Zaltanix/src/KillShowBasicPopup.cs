/*
 * Adds open and close sounds to the popup in and out animation hooks. Each hook runs the base
 * behaviour first. It then passes a fixed default event path and the inspector-set FMOD event to
 * SoundData.UISound.
 */
using zaltanix.coreserver.controllers;
using zaltanix.corebase;
using zaltanix.coreserver.controllers;
using zaltanix.coreserver;
using zaltanix.ui;
using zaltanix.corebase.user;
using Zaltanix.Core.Game.Utils;
using ExitGames.Client.Photon;

using UnityEngine;
using UnityEngine.UI;
using TMPro;

using zaltanix.coreserver.controllers;

using zaltanix.corebase;


using FMODUnity;

using zaltanix.killshow.sound;

using Zenject;
using UnityEngine.EventSystems;

public class KillShowBasicPopup : PopupMenu
{
    [EventRef]
    public string openSound;
    [EventRef]
    public string closeSound;

    public void OnPopupInAnimationStart()
    {
        base.OnPopupInAnimationStart();
        SoundData.UISound("event:/Sound/UI/ui_popup_open", openSound);
    }

    public void OnPopupOutAnimationStart()
    {
        base.OnPopupOutAnimationStart();
        SoundData.UISound("event:/Sound/UI/ui_popup_close", closeSound);
    }
}
