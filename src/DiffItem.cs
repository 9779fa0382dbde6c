/*
 * Switches one difference marker between the two picture copies.
 */
using UnityEngine;
using UnityEngine.UI;

public class DiffItem : MonoBehaviour
{
    public Image image;
    public Sprite anotherSprite;

    public void SetIsAnother(bool isAnother)
    {
        // With a replacement sprite, true swaps the sprite in and shows the item, and false
        // changes nothing. Without one, true hides the item.
        if(anotherSprite != null){
            if (isAnother)
            {
                image.sprite = anotherSprite;
                gameObject.SetActive(true);
            }
        }else{
            gameObject.SetActive(!isAnother);
        }
    }
}
