/*
 * A serializable resource row showing held versus needed amounts, where the needed amount is
 * multiplied by Count.
 */
using System;
using UnityEngine.UI;

[Serializable]
public class CreateSourceUI
{
    public CreateItemNode itemInfo;

    public Image sourceIcon;

    public Text sourceAmountText;

    public int currentAmount;

    public int needAmount;

    public bool isEmpty;

    public int Count
    {
        get
        {
            return count;
        }
        set
        {
            count = value;
            // Negative counts are clamped to 0, and the text is refreshed on every assignment.
            if (count < 0)
            {
                count = 0;
            }
            SetText();
        }
    }

    private int count = 1;

    public void SetText()
    {
        if (!isEmpty)
        {
            // With currentAmount 3, needAmount 2 and Count 4 this shows "3 / 8"; empty rows are
            // left alone here, and SetEmpty gives them a dash.
            sourceAmountText.text = $"{currentAmount} / {needAmount * Count}";
        }
    }

    public void SetEmpty()
    {
        sourceAmountText.text = "-";
    }
}
