/*
 * Language picker that pops its panel in from zero size, applies the code passed by a language
 * button through LanguageManager, then closes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LangDialog : Dialog
{
    [SerializeField]
    protected RectTransform panelTransform;
    public override void Show()
    {
        base.Show();
        panelTransform.localScale = Vector3.forward;
        panelTransform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
    }

    public void OnLangSelected(string lang)
    {
        LanguageManager.Instance.SelectLang(lang);
        Close();
    }
}
