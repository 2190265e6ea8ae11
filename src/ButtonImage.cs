/*
 * Shows on a button's sprite whether its rotation style is the one stored in the shared
 * ButtonListening.rotateStyle. Update polls that static every frame, so clicking another style
 * reverts this button to its normal sprite. The Button and Image must be on the same object.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonImage : MonoBehaviour {

    private Button button;
    private Image img;
    [SerializeField]
    private Sprite normalSprite;
    [SerializeField]
    private Sprite disabledSprite;
    [SerializeField]
    private Sprite selectedSprite;

    public Sixangles.RotateStyle rotateStyle;

    private void Awake()
    {
        button = GetComponent<Button>();
        img = GetComponent<Image>();
    }

    private void OnDisable()
    {
        // Update does not run while the component is disabled, so this sprite stays until the
        // component is re-enabled and the next Update replaces it.
        img.sprite = disabledSprite;
        button.enabled = false;
    }

    void OnEnable()
    {
        button.enabled = true;
    }

    private void Update()
    {
        if(rotateStyle != ButtonListening.rotateStyle){
            if(img.sprite != normalSprite){
                img.sprite = normalSprite;
            }
            return;
        }
        img.sprite = selectedSprite;
    }

    public void Onclicked()
    {
        img.sprite = selectedSprite;
        ButtonListening.rotateStyle = rotateStyle;
        AudioData.playAudio("RotateSwitch");
    }
}
