/*
 * Converts one calibration log row between the three text fields kept by LogRowBase (_OnFileType,
 * _OnFileInformation and _OnFileAddition) and typed values: a canister number, a calibration
 * result, a specific weight and a list of calibration type names.
 * OnProcessingAdditionalInformation reads the text into the typed fields, and
 * OnCalculatingAdditionalInformation writes the typed fields back to text. Each of these runs the
 * base step first. OnResettingAll restores the defaults. When a single value fails to parse, the
 * error is swallowed and that field keeps its previous value.
 */
using System.Collections.Generic;
using SelbeBex.Statics;

namespace EvsaBex
{
    public class LogRowCalibrationFamily : LogRowBase
    {
        #region Fields

        private int _Canister = 0;
        private double _SpecificWeight = 0;
        private E_CalibrationResult _Result = E_CalibrationResult.Unknown;
        /// <summary>
        /// Parsing appends to this list without clearing it. Only OnResettingAll or the setter
        /// replace it with another list.
        /// </summary>
        private List<string> _CalibrationTypes = new List<string>();

        #endregion

        #region Constructors

        public LogRowCalibrationFamily()
        {
            ;
        }

        public LogRowCalibrationFamily(string pOnFileRow) : base(pOnFileRow)
        {
            ;
        }

        /// <summary>
        /// Builds the typed row from an existing LogRowBase through GetFromLogRowBase instead of
        /// from raw row text. FromLogRowBase wraps this constructor.
        /// </summary>
        public LogRowCalibrationFamily(LogRowBase pLogRowBase)
        {
            try
            {
                GetFromLogRowBase(pLogRowBase);
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        #region Properties

        public E_CalibrationResult Result
        {
            get { return _Result; }
            set { _Result = value; }
        }

        public int Canister
        {
            get { return _Canister; }
            set { _Canister = value; }
        }

        public double SpecificWeight
        {
            get { return _SpecificWeight; }
            set { _SpecificWeight = value; }
        }

        public List<string> CalibrationTypes
        {
            get { return _CalibrationTypes; }
            set { _CalibrationTypes = value; }
        }

        #endregion

        protected override void OnProcessingAdditionalInformation()
        {
            try
            {
                base.OnProcessingAdditionalInformation();

                if (_OnFileType != "")
                {
                    try
                    {
                        // A type field that is not an integer leaves _Canister at its previous
                        // value.
                        _Canister = int.Parse(_OnFileType);
                    }
                    catch
                    {
                        ;
                    }
                }

                if (_OnFileInformation != "")
                {
                    try
                    {
                        // Matches enum names without regard to case, and Enum.Parse also accepts
                        // digit strings as raw values. Text that matches nothing keeps the
                        // previous _Result.
                        _Result = (E_CalibrationResult)System.Enum.Parse(typeof(E_CalibrationResult), _OnFileInformation, true);
                    }
                    catch
                    {
                        ;
                    }
                }

                // Example: "SW=1.05, A, B" splits on spaces into "SW=1.05,", "A," and "B". The
                // loop below strips one trailing comma from each, giving "SW=1.05", "A" and "B".
                string[] tt = _OnFileAddition.Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);

                for (int i = 0; i < tt.Length; i++)
                {
                    tt[i] = tt[i].Trim();

                    if (tt[i] != "" && tt[i][tt[i].Length - 1] == ',')
                    {
                        tt[i] = tt[i].Substring(0, tt[i].Length - 1);
                    }
                }

                if (tt.Length > 0)
                {
                    try
                    {
                        // The first token is always taken as the weight. "SW=" is removed and a
                        // decimal comma becomes a point before parsing with StringConversions.NFI,
                        // so "SW=1,05" also yields 1.05. If no weight was written, this token is
                        // empty and the parse failure is ignored.
                        _SpecificWeight = double.Parse(tt[0].Replace("SW=", "").Replace(',', '.'), StringConversions.NFI);
                    }
                    catch
                    {
                        ;
                    }
                }

                // Every token after the first is a calibration type name. Blanks left by a lone
                // comma are skipped.
                for (int i = 1; i < tt.Length; i++)
                {
                    if (tt[i] != "")
                    {
                        _CalibrationTypes.Add(tt[i]);
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        protected override void OnCalculatingAdditionalInformation()
        {
            try
            {
                base.OnCalculatingAdditionalInformation();

                // A zero or negative canister is written as an empty type field, which the parser
                // then skips.
                if (_Canister > 0)
                {
                    _OnFileType = _Canister.ToString();
                }
                else
                {
                    _OnFileType = "";
                }

                if (_Result != E_CalibrationResult.Unknown)
                {
                    _OnFileInformation = _Result.ToString();
                }
                else
                {
                    _OnFileInformation = "";
                }

                // Writes the "SW=value, type, type" layout that the parser expects. With no weight
                // the text starts with ", ", and that first token is later dropped as an
                // unparseable weight.
                if (_SpecificWeight > 0)
                {
                    _OnFileAddition = "SW=" + _SpecificWeight.ToString();
                }
                else
                {
                    _OnFileAddition = "";
                }

                for (int i = 0; i < _CalibrationTypes.Count; i++)
                {
                    _OnFileAddition += ", " + _CalibrationTypes[i];
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Creates a new list instead of clearing the old one, so a list already returned by the
        /// CalibrationTypes getter keeps its items.
        /// </summary>
        protected override void OnResettingAll()
        {
            base.OnResettingAll();

            _Result = E_CalibrationResult.Unknown;
            _Canister = 0;
            _SpecificWeight = 0;
            _CalibrationTypes = new List<string>();
        }

        public static LogRowCalibrationFamily FromLogRowBase(LogRowBase pLogRowBase)
        {
            try
            {
                return new LogRowCalibrationFamily(pLogRowBase);
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

    }
}
