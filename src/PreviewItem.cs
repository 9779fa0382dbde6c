/*
 * Shows one answer slot: a character cell's letter over a background whose sprite set follows the
 * letter's colour state, plus a cursor and an optional particle burst. Init records the slot's
 * position and the cell's scale. SetData redraws the slot from a LetterInfo or as an empty slot,
 * and Dispose releases the cursor and the button listeners.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PreviewItem : MonoBehaviour
{
    public RectTransform MyTransform;

    [SerializeField]
    private Button myButton;

    [SerializeField]
    private Image bgImage;

    [SerializeField]
    private CharCell cell;

    [SerializeField]
    private ParticleSystem particles;

    /// <summary>
    /// Indexed by state: 0 for empty or hint, 1 for a plain letter, 2 for green, 3 for gray. It
    /// must hold at least four entries.
    /// </summary>
    [SerializeField]
    private ButtonStateSprites[] stateBgSprites;

    public Vector2 AnchoredPosition { get; private set; }

    public bool Clickable { get; set; }

    public LetterInfo Info { get; private set; }

    public Cursor Cursor;

    private Vector3 cellOriginalScale;

    public void Init(Vector2 size)
    {
        AnchoredPosition = MyTransform.anchoredPosition;
        MyTransform.sizeDelta = size;
        cellOriginalScale = cell.transform.localScale;
    }

    public void Dispose()
    {
        if (null != Cursor)
        {
            Cursor.Dispose();
            Cursor = null;
        }
        RemoveListeners();
        Clickable = false;
    }

    public void SetData(LetterInfo info)
    {
        Info = info;

        // Hides any earlier bomb particles before each redraw.
        if(particles != null)
            particles.gameObject.SetActive(false);

        // A null info means an empty slot: the letter is hidden and the cursor is made fully
        // transparent.
        if (Info == null)
        {
            Cursor.SetAlpha(0);
            SetLetterColor("#FFFFFF");

            cell.SetActive(false);
            ChangeButtonState(0);
        }
        else if (null != cell)
        {
            cell.SetData(Info.Letter);
            // Puts back the scale recorded in Init, undoing any scale change made since.
            cell.transform.localScale = cellOriginalScale;

            switch (Info.State)
            {
                case ColorState.GREEN:
                    SetLetterColor("#FFFFFF");
                    cell.SetActive(true);
                    ChangeButtonState(2);
                    break;
                case ColorState.GRAY:
                    SetLetterColor("#FFFFFF66");
                    cell.SetActive(true);
                    ChangeButtonState(3);
                    break;
                case ColorState.HINT:
                    // A hint shows the letter faded, with the cursor partly visible at 0.4 alpha,
                    // over the empty-slot background.
                    Cursor.SetAlpha(0.4f);
                    SetLetterColor("#FFFFFF66");
                    cell.SetActive(true);
                    ChangeButtonState(0);
                    break;
                default:
                    SetLetterColor("#FFFFFF");
                    cell.SetActive(true);
                    ChangeButtonState(1);
                    break;
            }
        }
    }
    
    public void SetLetterColor(string htmlColor)
    {
        cell.SetColor(htmlColor);
    }

    public void PlayBombAnim()
    {
        if(particles != null)
        {
            particles.gameObject.SetActive(true);
            particles.Play();
        }
    }

    public void SetClickable(bool clickable)
    {
        myButton.interactable = clickable;
    }

    public void AddListener(UnityAction action)
    {
        myButton.onClick.AddListener(action);
    }

    public void RemoveListeners()
    {
        myButton.onClick.RemoveAllListeners();
    }

    public void SetActive(bool value)
    {
        if (gameObject.activeSelf != value)
            gameObject.SetActive(value);
    }

    private void ChangeButtonState(int index) 
    {
        // States 1 and 2 stretch the background 10 percent taller, and the other states reset it
        // to normal size.
        if(index == 1 || index == 2)
        {
            bgImage.rectTransform.localScale = new Vector3(1, 1.1f, 1);
        }
        else
        {
            bgImage.rectTransform.localScale = new Vector3(1, 1, 1);
        }

        var state = stateBgSprites[index];
        bgImage.sprite = state.NormalSprite;

        // Takes the button's highlighted, pressed and disabled sprites from the same state, so its
        // transitions match the background.
        myButton.spriteState = new SpriteState()
        {
            highlightedSprite = state.HighlightedSprite,
            pressedSprite = state.PressedSprite,
            disabledSprite = state.DisabledSprite
        };
    }
}
