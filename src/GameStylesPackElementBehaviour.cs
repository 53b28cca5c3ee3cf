/*
 * Shows one game style pack as a button that is locked or unlocked by the player's manga count.
 * Start finds the pack whose PackType matches this element in SettingsGameManager. CheckUnlocked
 * then unlocks it once enough manga are owned and sets the lock icon, the unlocked image and the
 * count text. OnEnable also calls CheckUnlocked, so the view refreshes each time it is re-enabled.
 * A click selects the pack and opens the pack selection screen, but only when the pack was found
 * and is unlocked.
 */
using UnityEngine.UI;
using UnityEngine;

public class GameStylesPackElementBehaviour : MonoBehaviour
{
    public bool HideMangas;
    public GameStylesPack.GameStylePack PackType;
    public GameObject MangaAmountGo;
    public Text MangaAmountText;
    public GameObject UnlockedImage;
    public GameObject LockIconGo;

    private GameStylesPack _gameStylesPack;
    private Button _packButton;   
    private bool _gameStylePackInitialized;

    void Awake()
    {
        _packButton = GetComponentInChildren<Button>();
    }

    void OnEnable()
    {
        _packButton.onClick.AddListener(OnPackClicked);

        // On the first enable this runs before Start, while no pack is set yet, so it does nothing
        // and Start repeats the check.
        CheckUnlocked();    
    }

    void OnDisable()
    {
        _packButton.onClick.RemoveListener(OnPackClicked);
    }

    void Start()
    {
        _gameStylePackInitialized = SetGameStylePack();     

        CheckUnlocked();
    }

    void OnPackClicked()
    {                             
        if (_gameStylePackInitialized && _gameStylesPack.IsUnlocked)
        {
            _gameStylesPack.Select();

            Singleton<UIMain>.Instance.ChangeScreen(UIMain.Screen.SelectPack);
        }
    }

    void CheckUnlocked()
    {        
        if (_gameStylesPack != null)
        {
            // Unlocking happens here as soon as the count is reached: with 12 manga and a pack
            // needing 10, the pack unlocks on the next check.
            if (Singleton<MangaItemManager>.Instance.Mangas.Value >= _gameStylesPack.MangaAmountToOpen && !_gameStylesPack.IsUnlocked)
            {
                _gameStylesPack.Unlock();
            }
            
            if (!HideMangas)
            {
                MangaAmountGo.SetActive(!_gameStylesPack.IsUnlocked);
            }

            LockIconGo.SetActive(!_gameStylesPack.IsUnlocked);
            UnlockedImage.SetActive(_gameStylesPack.IsUnlocked);           

            if (!_gameStylesPack.IsUnlocked)
            {
                // Shows progress as owned over needed, for example "7/10".
                MangaAmountText.text = Singleton<MangaItemManager>.Instance.Mangas + "/" + _gameStylesPack.MangaAmountToOpen;
            }
        }
    }

    bool SetGameStylePack()
    {
        for (int i = 0; i < Singleton<SettingsGameManager>.Instance.GameStylesPacks.Count; i++)
        {
            if(this.PackType == Singleton<SettingsGameManager>.Instance.GameStylesPacks[i].PackType)
            {              
                _gameStylesPack = Singleton<SettingsGameManager>.Instance.GameStylesPacks[i];
                return true;              
            }
        }
        // With no match the field stays null, so clicks are ignored and CheckUnlocked does
        // nothing.
        return false;
    }
}
