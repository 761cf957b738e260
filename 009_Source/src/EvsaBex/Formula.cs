using System;
using System.Collections.Generic;

namespace EvsaBex
{
    /// <summary>
    /// Gestisce la struttura di una singola formula.
    /// <example>
    /// 
    /// Una formula puo' essere caricata completamente attraverso la funzione
    /// <code>
    /// Load(String pFormula)
    /// </code>
    /// Oppure puo' essere costruita componente per componente
    /// es:
    /// <code>
    /// 
    ///  Formula aFormula = new Formula();
    /// 
    ///  FormulaComponent aComponent;
    /// 
    ///  aComponent = new FormulaComponent();
    ///  aComponent.Code = "P1";
    ///  aComponent.QtyML = 1;
    ///  aFormula.Add(aComponent);
    /// 
    ///  aComponent = new FormulaComponent();
    ///  aComponent.Code = "P2";
    ///  aComponent.QtyML = 2;
    ///  aFormula.Add(aComponent); 
    /// 
    /// </code> 
    /// </example>
    /// </summary>
    public class Formula : List<FormulaComponent>
    {
        #region Constructors and Destructors

        /// <summary>
        /// Construttore della classe vuota.
        /// </summary>
        public Formula()
            : base()
        {

        }

        /// <summary>
        /// Construttore della classe che richiama automaticamente il metodo
        /// <code>
        /// Load
        /// </code>
        /// per la preparazione della struttura
        /// </summary>
        /// <param name="pFormula">
        /// E' il parametro da passare direttamente alla funzione
        /// <code>
        /// Load
        /// </code>
        /// </param>
        public Formula(String pFormula)
            : base()
        {
            // Any exception thrown by Load, for a null or malformed string, passes out of the
            // constructor.
            Load(pFormula);
        }

        #endregion

        #region Member

        #endregion

        #region Public Functions

        /// <summary>
        /// Analizza sintatticamente la formula in input e ne compila l'istanza.
        /// </summary>
        /// <param name="pFormula">
        /// Stringa contenente la formula da analizzare.
        /// </param>
        public void Load(String pFormula)
        {
            // The input is read in groups of three fields, Code;QtyMl;QtyG, with each field
            // followed by ';'. For example, "P1;1;2,5;P2;2;3;" splits into 7 items, and the
            // trailing empty item is skipped. This gives two components.
            try
            {
                String[] aSplittedFormula;
                // A null pFormula throws at Split, before Clear runs, so the existing components
                // are kept.
                FormulaComponent aFormulaComponent;
                
                // Splitto la formula dove trovo i ';'                
                aSplittedFormula = pFormula.Split(';');
                
                // Azzero preventivamente la formula
                Clear();

                // Variabile di appoggio
                aFormulaComponent = null;
                
                // Eseguo a gruppi di tre, non prevedo errori sul codice
                // del dosatore, nel caso di codice errato viene trovato 
                // il componente  e viene visualizzato un errore
                for (int i = 0; i < aSplittedFormula.Length; i += 3)
                {
                    // L'ultimo elemento e' vuoto
                    if (aSplittedFormula[i] != "")
                    {
                        // Only the first field of a group is checked for emptiness, so an empty
                        // code skips its whole group. A group missing its quantities throws,
                        // either from indexing or from Double.Parse(""). Components added before
                        // that point stay in the list.
                        aFormulaComponent = new FormulaComponent();
                        aFormulaComponent.Code = aSplittedFormula[i];
                        // Commas are replaced with dots before parsing, so both "2,5" and "2.5"
                        // reach NFI as "2.5".
                        aFormulaComponent.QtyMl = Double.Parse(aSplittedFormula[i + 1].Replace(",", "."), SelbeBex.Statics.StringConversions.NFI);
                        aFormulaComponent.QtyG = Double.Parse(aSplittedFormula[i + 2].Replace(",", "."), SelbeBex.Statics.StringConversions.NFI);
                        Add(aFormulaComponent);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Funzione richiamabile dall'esterno che permette di costruire la stringa
        /// di formula per la scrittura su FIle.
        /// </summary>
        /// <returns>
        /// Stringa prima della funzione e' compilata attraverso la funzione
        /// <code>
        /// Load(String pFormula)
        /// </code>
        /// </returns>
        public String GetSeparatorString()
        {
            try
            {
                // Produces the form "{P1;1;2;P2;2;3;}", with a separator after every field.
                return GetSeparatorString(";", "{", "}");
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Funzione richiamabile dall'esterno che permette di costruire la stringa
        /// di formula per la scrittura su FIle.
        /// </summary>
        /// <returns>Stringa formattata<returns>
        /// <example>
        /// <code>
        ///  <param name="pSeparator">Carattere separatore</param>
        ///  <param name="pStart">Apertura della formula ed inizio</param>
        ///  <param name="pEnd">Chiusura della formula e fine</param>
        /// </code>
        /// </example>
        public String GetSeparatorString(String pSeparator, String pStart, String pEnd)
        {
            // Load does not remove pStart or pEnd. Text meant to be read back by Load needs empty
            // start and end strings.
            try
            {
                String aTempString;

                aTempString = pStart;

                for (int i = 0; i < this.Count; i++)
                {
                    // The quantities are written with ToString() under the current culture, so the
                    // decimal mark may be a comma. Load accepts either mark.
                    aTempString = aTempString + this[i].Code + pSeparator + this[i].QtyMl.ToString() + pSeparator + this[i].QtyG.ToString() + pSeparator;
                }

                aTempString = aTempString + pEnd;

                return aTempString;
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        #endregion

    }

    /// <summary>
    /// Gestisce la struttura di un singolo componente di una formula.
    /// </summary>
    public class FormulaComponent
    {
        #region Constructors and Destructors

        /// <summary>
        /// Costruttore di base
        /// </summary>
        public FormulaComponent()
        {

        }

        #endregion

        #region Members

        /// <summary>
        /// A new component has an empty code and zero quantities until they are set.
        /// </summary>
        private String _Code = "";
        private Double _QtyMl = 0;
        private Double _QtyG = 0;

        #endregion

        #region Properties

        /// <summary>
        /// Codice del componente
        /// </summary>
        public String Code
        {
            get { return _Code; }
            set { _Code = value; }
        }

        /// <summary>
        /// Quantita' in G.
        /// </summary>
        public Double QtyG
        {
            get { return _QtyG; }
            set { _QtyG = value; }
        }

        /// <summary>
        /// Quantita' in ML.
        /// </summary>
        public Double QtyMl
        {
            get { return _QtyMl; }
            set { _QtyMl = value; }
        }

        #endregion
    }
}
