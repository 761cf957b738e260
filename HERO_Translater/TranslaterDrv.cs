/*
 * Loads a per-culture table of translations from a text file and uses it to replace texts,
 * including a form's title and the texts of all its nested controls. Setting PluginPath and
 * calling SetCurrentCulture both reload the table, so the table follows whichever of the two was
 * set last. Until both point to an existing file, the table stays empty and every lookup returns
 * its default.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace HERO_Translater
{
    /// <summary>
    /// Traduttore HERO: la cartella PluginPath contiene un file "&lt;cultura&gt;.txt" per lingua,
    /// una riga per testo nella forma "testo originale=traduzione". Senza traduzione torna il testo originale.
    /// </summary>
    public class TranslaterDrv
    {
        private string _PluginPath = "";
        private string _CurrentCulture = "";
        private Dictionary<string, string> _Strings = new Dictionary<string, string>();

        public string PluginPath
        {
            get { return _PluginPath; }
            set { _PluginPath = value; LoadStrings(); }
        }

        public bool IsPluginReady
        {
            get { return _Strings.Count > 0; }
        }

        public void SetCurrentCulture(string pCulture)
        {
            _CurrentCulture = pCulture;
            LoadStrings();
        }

        public string GetString(string pKey)
        {
            return GetString(pKey, pKey);
        }

        public string GetString(string pKey, string pDefault)
        {
            string lValue;
            // A null key returns the default without a lookup. The one-argument overload passes
            // the key as the default, so an untranslated text comes back unchanged.
            if (pKey != null && _Strings.TryGetValue(pKey, out lValue)) { return lValue; }
            return pDefault;
        }

        public void TranslateForm(Form pForm)
        {
            pForm.Text = GetString(pForm.Text);
            TranslateControls(pForm.Controls);
        }

        private void TranslateControls(Control.ControlCollection pControls)
        {
            foreach (Control lControl in pControls)
            {
                // Text boxes, combo boxes and numeric inputs keep the user's values, but their
                // child controls are still walked.
                if (!(lControl is TextBoxBase) && !(lControl is ComboBox) && !(lControl is NumericUpDown))
                {
                    lControl.Text = GetString(lControl.Text);
                }
                TranslateControls(lControl.Controls);
            }
        }

        private void LoadStrings()
        {
            // Clearing first means that an empty culture, a missing file or a read error swallowed
            // below leaves the table empty rather than stale.
            _Strings.Clear();
            try
            {
                string lFile = Path.Combine(_PluginPath, _CurrentCulture + ".txt");
                if (_CurrentCulture == "" || !File.Exists(lFile)) { return; }
                foreach (string lLine in File.ReadAllLines(lFile))
                {
                    int lPos = lLine.IndexOf('=');
                    // The split is at the first '=', so "Save=Salva=X" maps "Save" to "Salva=X". A
                    // line with no '=' or starting with '=' is ignored, and a later duplicate key
                    // overwrites an earlier one.
                    if (lPos > 0) { _Strings[lLine.Substring(0, lPos)] = lLine.Substring(lPos + 1); }
                }
            }
            catch
            {
            }
        }
    }
}
