// Stand-in for I2.Loc.Localize (I2 Localization): sets the text of its GameObject to the translation of its term,
// again whenever the language changes.
using UnityEngine;

namespace I2.Loc
{
    public class Localize : MonoBehaviour
    {
        [SerializeField]
        string m_Term;

        public string Term
        {
            get => m_Term;
            set
            {
                m_Term = value;
                OnLocalize();
            }
        }

        void OnEnable()
        {
            LocalizationManager.OnLocalizeEvent += OnLocalize;
            OnLocalize();
        }

        void OnDisable()
        {
            LocalizationManager.OnLocalizeEvent -= OnLocalize;
        }

        /// <summary>
        /// Only a TMP_Text or UI.Text gets the translation here, while I2's Localize drives more
        /// kinds of target.
        /// </summary>
        public void OnLocalize()
        {
            if (!LocalizationManager.TryGetTranslation(m_Term, out string translation))
            {
                return;
            }
            TMPro.TMP_Text textMesh = GetComponent<TMPro.TMP_Text>();
            if (textMesh != null)
            {
                textMesh.text = translation;
                return;
            }
            UnityEngine.UI.Text text = GetComponent<UnityEngine.UI.Text>();
            if (text != null)
            {
                text.text = translation;
            }
        }
    }
}
