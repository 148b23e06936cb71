/*
 * Shows the terms and the conditions texts in two recycling scroll lists. On the first OnIn each
 * text resource is loaded once, word-wrapped with the sample label's font settings and split into
 * lines. Each list is then reset to its line count, and the OnUpdateItem callbacks write one line
 * into each row the list shows.
 */
using UnityEngine;
using System.Collections.Generic;

public class PanelPopupTerms : UIPopupPanel
{
    [SerializeField]
    GameObject btnClose;

    [SerializeField]
    UILabel labelSample;
    [SerializeField]
    CustomUIWrapContent wrapContentsTerms;
    [SerializeField]
    CustomUIWrapContent wrapContentsConditions;

    List<string> m_listTermsData = new List<string>();
    List<string> m_listConditionsData = new List<string>();

    bool m_isLoaded = false;

    void Awake()
    {
        UIEventListener.Get(btnClose).onClick = OnClickBtn;

        wrapContentsTerms.onInitializeItem = OnUpdateItemTerms;
        wrapContentsConditions.onInitializeItem = OnUpdateItemConditions;

        // Prepares the sample label so that UpdateNGUIText in LoadStringData can take its font and
        // width.
        labelSample.ProcessText(false, true);
    }

    void DataLoad()
    {
        // Loading happens only once per popup instance, and later opens reuse the filled lists.
        if (m_isLoaded == true)
            return;

        m_isLoaded = true;

        LoadStringData("terms", labelSample, ref m_listTermsData);
        LoadStringData("conditions", labelSample, ref m_listConditionsData);

    }

    void LoadStringData(string file_path, UILabel target_label, ref List<string> target_list)
    {
        target_list.Clear();

        TextAsset asset = Resources.Load(file_path) as TextAsset;
        if (asset == null)
            return;

        target_label.UpdateNGUIText();

        // The height limits are set very large so that WrapText breaks lines only by width and
        // keeps the whole text.
        NGUIText.rectHeight = 1000000;
        NGUIText.regionHeight = 1000000;
        NGUIText.fontScale = 1f;

        NGUIText.Update(false);

        string final;
        final = asset.text;

        bool res = NGUIText.WrapText(asset.text, out final, false, false, false);
        final = final.Replace("\r", "");

        string[] split = final.Split('\n');
        target_list.AddRange(split);
    }

    void OnUpdateItemTerms(GameObject go, int wrapIndex, int realIndex)
    {
        int dataCnt = m_listTermsData.Count;
        if (dataCnt == 0)
            return;

        int dataIndex = 0;

        if (realIndex < 0)
        {
            // Maps any realIndex, negative ones included, into 0..dataCnt-1; e.g. dataCnt 5 and
            // realIndex -7 give 7 % 5 = 2, then (5 - 2) % 5 = 3, while realIndex -5 gives 0 and
            // realIndex 7 gives 2.
            dataIndex = (-realIndex % dataCnt);
            dataIndex = (dataCnt - dataIndex) % dataCnt;
        }
        else
        {
            dataIndex = (realIndex % dataCnt);
        }

        UILabel label = go.GetComponentInChildren<UILabel>();
        if (label != null)
        {
            label.text = m_listTermsData[dataIndex];
        }
    }

    void OnUpdateItemConditions(GameObject go, int wrapIndex, int realIndex)
    {
        int dataCnt = m_listConditionsData.Count;
        if (dataCnt == 0)
            return;

        int dataIndex = 0;

        if (realIndex < 0)
        {
            // Same index mapping as in OnUpdateItemTerms.
            dataIndex = (-realIndex % dataCnt);
            dataIndex = (dataCnt - dataIndex) % dataCnt;
        }
        else
        {
            dataIndex = (realIndex % dataCnt);
        }

        UILabel label = go.GetComponentInChildren<UILabel>();
        if (label != null)
        {
            label.text = m_listConditionsData[dataIndex];
        }
    }

    protected override void OnIn(bool isFirstCall)
    {
        base.OnIn(isFirstCall);

        DataLoad();

        wrapContentsTerms.ResetContents(m_listTermsData.Count);
        wrapContentsConditions.ResetContents(m_listConditionsData.Count);

    }

    void OnClickBtn(GameObject obj)
    {
        if (btnClose == obj)
        {
            Out();
        }
    }
}
