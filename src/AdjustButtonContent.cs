/*
 * Gives a UI element a pressed look by moving the content object and every non-null entry of
 * contents down on pointer press, and back up on release or pointer exit, each over 0.1 seconds
 * with DOTween. The three pointer handlers share movedDown, so each downward move is paired with
 * exactly one upward move.
 */
using UnityEngine;

using DG.Tweening;
using UnityEngine.EventSystems;

public class AdjustButtonContent : MonoBehaviour,IPointerDownHandler,IPointerUpHandler,IPointerExitHandler
{
	public GameObject content;
	public GameObject[] contents;
	
	/// <summary>
	/// Example: a local y of 20 tweens to 14 on press and back to 20 on release.
	/// </summary>
	public float contentMoveOffset = 6f;
	private bool movedDown = false;
	
	public void OnPointerDown(PointerEventData eventData)
	{
		if(movedDown == false)
		{
			MoveDown();
			movedDown = true;
		}
	}
	
	public void OnPointerUp(PointerEventData eventData)
	{
		if(movedDown == true)
		{
			MoveUp();
			movedDown = false;
		}
	}
	
	public void OnPointerExit(PointerEventData eventData)
	{
		// Exit while pressed restores the position and clears the flag, so the pointer-up that
		// follows finds nothing to undo.
		if (movedDown == true) {
			MoveUp ();
			movedDown = false;
		}
	}
	
	private void MoveDown()
	{
		if(content != null)
		{
			// A tween still running is finished first, so this move starts from its end.
			content.transform.DOKill(true);
			content.transform.DOLocalMoveY(content.transform.localPosition.y - contentMoveOffset, 0.1f);
		}
		
		if(contents != null)
		{
			foreach(var c in contents)
			{
				if(c != null)
				{
					c.transform.DOKill(true);
					c.transform.DOLocalMoveY(c.transform.localPosition.y - contentMoveOffset, 0.1f);
				}
			}
		}
	}
	
	private void MoveUp()
	{
		if(content != null)
		{
			// A tween still running is finished first, so this move starts from its end.
			content.transform.DOKill(true);
			content.transform.DOLocalMoveY(content.transform.localPosition.y  + contentMoveOffset, 0.1f);
		}
		
		if(contents != null)
		{
			foreach(var c in contents)
			{
				if(c != null)
				{
					c.transform.DOKill(true);
					c.transform.DOLocalMoveY(c.transform.localPosition.y + contentMoveOffset, 0.1f);
				}
			}
		}
	}
	
}
