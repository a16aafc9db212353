// Stand-in for I2 Localization's Localize component (the library can't be had here): shows its term's translation in the Text on its GameObject when enabled and whenever the language changes.
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
    public class Localize : MonoBehaviour
    {
        public string mTerm = "";

        public string Term
        {
            get { return mTerm; }
            set { mTerm = value; }
        }

        private void OnEnable()
        {
            LocalizationManager.OnLocalizeEvent += OnLocalize;
            OnLocalize();
        }

        private void OnDisable()
        {
            LocalizationManager.OnLocalizeEvent -= OnLocalize;
        }

        // A term the source lacks leaves the text as it is.
        public void OnLocalize()
        {
            Text text = GetComponent<Text>();
            string translation;
            if (text != null && LocalizationManager.TryGetTermTranslation(mTerm, out translation))
                text.text = translation;
        }
    }
}
