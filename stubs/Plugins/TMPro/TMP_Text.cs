// Stand-in for TextMesh Pro's TMP_Text: the base of both TMP text components, holding the text.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = "";

        public string text
        {
            get { return m_text; }
            set { m_text = value; }
        }
    }
}
