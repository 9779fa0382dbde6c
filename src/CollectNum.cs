/*
 * Shows the current page number for CollectPanel and routes its previous and next buttons to that
 * panel's LastPaper and NextPaper.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CollectNum : MonoBehaviour
{
    [SerializeField]
    private Dictionary<int, Image> paperNums;
    [SerializeField]
    private Image paperNumArea;
    [SerializeField]
    private Image paperNumPre;
    [SerializeField]
    private CollectPanel _collectPanel;
    [SerializeField]
    private Button NextPaperBtn;
    [SerializeField]
    private Button LastPaperBtn;
    [SerializeField]
    private Text _text;
    private int _showNum;

    public void Init(int paperNum, int showNum)
    {
        paperNums = new Dictionary<int, Image>();
        _showNum = showNum;
        LastPaperBtn.onClick.AddListener(() => _collectPanel.LastPaper());
        NextPaperBtn.onClick.AddListener(() => _collectPanel.NextPaper());
        ShowPaperNum(showNum);
    }

    private void UpdatePaperArea()
    {
        if (paperNums == null)
        {
            return;
        }

        // Width is 100 per entry plus 20 for each gap including both ends: three entries give 300
        // + 80 = 380.
        paperNumArea.rectTransform.sizeDelta = new Vector2(100 * paperNums.Count + 20 * (paperNums.Count + 1), 0);
    }


    /// <summary>
    /// Stores the number and shows it as text; CollectPanel passes -index + 1, so page numbers
    /// start at 1.
    /// </summary>
    public void ShowPaperNum(int num)
    {
        _showNum = num;
        _text.text = _showNum.ToString();
    }
}
