/*
 * Animates the main menu: each frame eases the background's bottom offset, two of its corner radii
 * and three button positions toward targets. Each Animate...Selected method moves its button to
 * its selected position, sends the other two to their defaults and targets a bottom offset of
 * zero. Reset returns all buttons to their defaults and the bottom offset to its raised value.
 * Awake records default positions and places the background at its start offset, so the first
 * frames slide it toward the raised offset.
 */
using Nobi.UiRoundedCorners;
using UnityEngine;

public class MenuAnimation : MonoBehaviour
{
    [SerializeField] private float animationSpeed = 10f;
    [SerializeField] private float backgroundBottomOffsetWhenButtonSelected = 500f;
    /// <summary>
    /// Applied once in Awake; after that only Update moves the bottom offset.
    /// </summary>
    [SerializeField] private float startBackgroundBottomPos;

    [SerializeField] private Vector2 CornersOnPlayButtonSelected = new Vector2( 300, 0 );
    [SerializeField] private Vector2 PositionOfPlayButtonWhenSelected;
    [SerializeField] private Vector2 PositionOfSettingsButtonWhenSelected;
    [SerializeField] private Vector2 PositionOfAboutGameButtonWhenSelected;
    [SerializeField] private RectTransform backgroundTransform;
    [SerializeField] private RectTransform playButton;
    [SerializeField] private RectTransform settingsButton;
    [SerializeField] private RectTransform aboutGameButton;
    [SerializeField] private ImageWithIndependentRoundedCorners background;

    /// <summary>
    /// Targets for corner radii r.x and r.w; set only in Awake, so they stay the same whichever
    /// button is selected.
    /// </summary>
    private float targetXCornerRadius;
    private float targetWCornerRadius;
    private Vector2 defaultPlayButtonPosition;
    private Vector2 defaultSettingsButtonPosition;
    private Vector2 defaultAboutGameButtonPosition;
    private Vector2 targetPlayButtonPosition;
    private Vector2 targetSettingsButtonPosition;
    private Vector2 targetAboutGameButtonPosition;
    private float targetBackgroundBottomOffset;

    /// <summary>
    /// Targets start at the defaults so the buttons hold still until a selection is made.
    /// </summary>
    private void Awake()
    {
        defaultPlayButtonPosition = playButton.anchoredPosition;
        defaultSettingsButtonPosition = settingsButton.anchoredPosition;
        defaultAboutGameButtonPosition = aboutGameButton.anchoredPosition;
        targetPlayButtonPosition = defaultPlayButtonPosition;
        targetSettingsButtonPosition = defaultSettingsButtonPosition;
        targetAboutGameButtonPosition = defaultAboutGameButtonPosition;
        targetBackgroundBottomOffset = backgroundBottomOffsetWhenButtonSelected;
        backgroundTransform.offsetMin = new Vector2(backgroundTransform.offsetMin.x, startBackgroundBottomPos);
        SetTargetCorners( CornersOnPlayButtonSelected );
    }

    private void SetTargetCorners( Vector2 cornersOnPlayButtonSelected )
    {
        targetXCornerRadius = cornersOnPlayButtonSelected.x;
        targetWCornerRadius = cornersOnPlayButtonSelected.y;
    }

    private void Update()
    {
        // Lerp by deltaTime times speed closes a fixed share of the gap each frame: at speed 10
        // and 60 fps about 17%. At 10 fps or slower the factor reaches 1 and Mathf.Lerp, which
        // clamps, snaps to the target.
        background.r.x = Mathf.Lerp( background.r.x, targetXCornerRadius, Time.deltaTime * animationSpeed );
        background.r.w = Mathf.Lerp( background.r.w, targetWCornerRadius, Time.deltaTime * animationSpeed );
        // Only offsetMin.y eases; offsetMin.x is kept as it is.
        backgroundTransform.offsetMin = new Vector2( backgroundTransform.offsetMin.x, Mathf.Lerp( backgroundTransform.offsetMin.y, targetBackgroundBottomOffset, Time.deltaTime * animationSpeed ) );

        playButton.anchoredPosition = Vector2.Lerp(playButton.anchoredPosition, targetPlayButtonPosition, Time.deltaTime * animationSpeed);
        settingsButton.anchoredPosition = Vector2.Lerp(settingsButton.anchoredPosition, targetSettingsButtonPosition, Time.deltaTime * animationSpeed);
        aboutGameButton.anchoredPosition = Vector2.Lerp(aboutGameButton.anchoredPosition, targetAboutGameButtonPosition, Time.deltaTime * animationSpeed);
    }

    /// <summary>
    /// Zeroing the bottom offset target lowers the background's bottom edge while a button is
    /// selected.
    /// </summary>
    public void AnimatePlayButtonSelected()
    {
        if(targetBackgroundBottomOffset != 0 )
        {
            targetBackgroundBottomOffset = 0;
        }
        targetPlayButtonPosition = PositionOfPlayButtonWhenSelected;
        targetSettingsButtonPosition = defaultSettingsButtonPosition;
        targetAboutGameButtonPosition = defaultAboutGameButtonPosition;
    }

    public void AnimateSettingsButtonSelected()
    {
        if (targetBackgroundBottomOffset != 0)
        {
            targetBackgroundBottomOffset = 0;
        }
        targetSettingsButtonPosition = PositionOfSettingsButtonWhenSelected;
        targetAboutGameButtonPosition = defaultAboutGameButtonPosition;
        targetPlayButtonPosition = defaultPlayButtonPosition;
    }

    public void AnimateAboutGameButtonSelected()
    {
        if (targetBackgroundBottomOffset != 0)
        {
            targetBackgroundBottomOffset = 0;
        }
        targetAboutGameButtonPosition = PositionOfAboutGameButtonWhenSelected;
        targetSettingsButtonPosition = defaultSettingsButtonPosition;
        targetPlayButtonPosition = defaultPlayButtonPosition;
    }

    /// <summary>
    /// Unity also calls a method named Reset in the editor when the component is added or reset
    /// from its menu.
    /// </summary>
    public void Reset()
    {
        if (targetBackgroundBottomOffset != 0)
        {
            targetBackgroundBottomOffset = 0;
        }

        //start animation
        targetBackgroundBottomOffset = backgroundBottomOffsetWhenButtonSelected;

        targetPlayButtonPosition = defaultPlayButtonPosition;
        targetSettingsButtonPosition = defaultSettingsButtonPosition;
        targetAboutGameButtonPosition = defaultAboutGameButtonPosition;
    }
}
