using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One character cell of the diary page: shows its letter, or a mask while the letter is still
/// to be found.
/// </summary>
public class WordPrefab : MonoBehaviour
{
	[SerializeField]
	private Text wordText;
	[SerializeField]
	private Text maskText;

	public char word;
	/// <summary>
	/// True while the letter is masked.
	/// </summary>
	public bool isOpenMaskText;

	private Sequence tweener;

	/// <summary>
	/// Shows the letter and hides the mask.
	/// </summary>
	public void SetWordText()
	{
		wordText.text = word.ToString();
		wordText.gameObject.SetActive(true);
		maskText.gameObject.SetActive(false);
	}

	/// <summary>
	/// Hides the letter behind the mask.
	/// </summary>
	public void SetMaskText()
	{
		isOpenMaskText = true;
		maskText.text = "_";
		maskText.gameObject.SetActive(true);
		wordText.gameObject.SetActive(false);
	}

	/// <summary>
	/// A pop of the letter when it lands on the page.
	/// </summary>
	public void WordTextAnim()
	{
		tweener.Kill();
		wordText.transform.localScale = Vector3.forward;
		tweener = DOTween.Sequence();
		tweener.Append(wordText.transform.DOScale(1.3f, 0.15f).SetEase(Ease.OutBack));
		tweener.Append(wordText.transform.DOScale(1f, 0.1f));
	}

	public void Dispose()
	{
		tweener.Kill();
		tweener = null;
	}

	private void OnDestroy()
	{
		Dispose();
	}
}
