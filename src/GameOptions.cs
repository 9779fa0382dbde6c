/// <summary>
/// Holds the game's on/off settings for background music, button sounds, haptics and notifications
/// in one lazily created shared instance. The constructor loads the music, button and haptic flags
/// from CPlayerPrefs, defaulting each to on, and reads notification state from Reg.PlatformAPI.
/// Each setter writes through to its store only when the value changes.
/// </summary>
public class GameOptions {
    bool _isBgMusicOn;
    bool _isBtnSoundOn;
    bool isNotificationOn;
    bool _isHapticOn;

    GameOptions() {
        _isBgMusicOn = CPlayerPrefs.GetBool (
            "options_bg_music_on", true);
        _isBtnSoundOn = CPlayerPrefs.GetBool (
            "options_button_sound_on", true);
        _isHapticOn = CPlayerPrefs.GetBool (
            "options_haptic_on", true);
        // Notification state is not kept in CPlayerPrefs; it is read from and written to the
        // platform API instead.
        isNotificationOn = Reg.PlatformAPI.IsNotificationOn ();
    }

    static GameOptions instance = null;
    public static GameOptions Instance {
        get {
            // The constructor's loads therefore run on the first read of Instance.
            if (instance == null)
                instance = new GameOptions ();
            return instance;
        }
    }

    public bool IsBgMusicOn {
        get {
            return _isBgMusicOn;
        }
        set {
            if (_isBgMusicOn != value) {
                _isBgMusicOn = value;
                CPlayerPrefs.SetBool (
                    "options_bg_music_on", _isBgMusicOn);
            }
        }
    }

    public bool IsBtnSoundOn {
        get {
            return _isBtnSoundOn;
        }

        set {
            if (_isBtnSoundOn != value) {
                _isBtnSoundOn = value;
                CPlayerPrefs.SetBool (
                    "options_button_sound_on", _isBtnSoundOn);
            }
        }
    }

    public void ToggleSound() {
        // Each flag is flipped on its own, so music on with buttons off ends as music off with
        // buttons on.
        IsBgMusicOn = !_isBgMusicOn;
        IsBtnSoundOn = !_isBtnSoundOn;
    }

    public bool IsNotificationOn {
        get {
            return isNotificationOn;
        }

        set {
            if (isNotificationOn != value) {
                isNotificationOn = value;
                Reg.PlatformAPI.SetIsNotificationOn (isNotificationOn);
            }
        }
    }

    public bool IsHapticOn {
        get {
            return _isHapticOn;
        }

        set {
            if (_isHapticOn != value) {
                _isHapticOn = value;
                CPlayerPrefs.SetBool (
                    "options_haptic_on", _isHapticOn);
            }
        }
    }
}
