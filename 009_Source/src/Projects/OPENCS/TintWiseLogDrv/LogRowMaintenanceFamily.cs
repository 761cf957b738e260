/*
 * Typed row for maintenance log entries. It holds a maintenance result parsed from the information
 * field and a start-up flag read from the addition field. FromLogRowBase chooses the class by log
 * type: purge rows get LogRowMaintenancePurge and every other type gets this class. The fields are
 * protected so the purge subclass can rebuild the addition text around the start-up marker.
 */
namespace EvsaBex
{
    public class LogRowMaintenanceFamily : LogRowBase
    {
        #region Fields

        protected bool _IsOnStartUp = false;
        protected E_MaintenanceResult _MaintenanceResult = E_MaintenanceResult.Unknown;

        #endregion

        #region Constructors

        public LogRowMaintenanceFamily()
        {
            ;
        }

        public LogRowMaintenanceFamily(string pOnFileRow) : base(pOnFileRow)
        {
            ;
        }

        public LogRowMaintenanceFamily(LogRowBase pLogRowBase)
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

        public E_MaintenanceResult MaintenanceResult
        {
            get { return _MaintenanceResult; }
            set { _MaintenanceResult = value; }
        }

        public bool IsOnStartUp
        {
            get { return _IsOnStartUp; }
            set { _IsOnStartUp = value; }
        }

        #endregion

        protected override void OnProcessingAdditionalInformation()
        {
            try
            {
                base.OnProcessingAdditionalInformation();

                try
                {
                    // Matches enum names without regard to case. Unlike the calibration row, a
                    // failure here resets the result to Unknown instead of keeping the previous
                    // value.
                    _MaintenanceResult = (E_MaintenanceResult)System.Enum.Parse(typeof(E_MaintenanceResult), _OnFileInformation, true);
                }
                catch
                {
                    _MaintenanceResult = E_MaintenanceResult.Unknown;
                }

                // Any occurrence of the case-sensitive substring "StartUp" sets the flag, so the
                // marker can sit next to other text such as purge circuits.
                _IsOnStartUp = _OnFileAddition.Contains("StartUp");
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

                // The result is always written, so an Unknown result produces the text "Unknown"
                // rather than an empty field.
                _OnFileInformation = _MaintenanceResult.ToString();

                // When the flag is false, the addition field is not touched and keeps whatever the
                // base step left in it.
                if (IsOnStartUp)
                {
                    _OnFileAddition = "StartUp";
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        protected override void OnResettingAll()
        {
            base.OnResettingAll();

            _MaintenanceResult = E_MaintenanceResult.Unknown;
            IsOnStartUp = false;
        }

        public static LogRowMaintenanceFamily FromLogRowBase(LogRowBase pLogRowBase)
        {
            try
            {
                LogRowMaintenanceFamily ret = null;

                // CapSpongeWetting, CapCleaning and every unlisted type fall to this base class.
                // Only Purge gets a subclass.
                switch (pLogRowBase.Type)
                {
                    case E_TWLogType.Purge: ret = new LogRowMaintenancePurge(pLogRowBase); break;
                    case E_TWLogType.CapSpongeWetting:
                    case E_TWLogType.CapCleaning:
                    default:
                        ret = new LogRowMaintenanceFamily(pLogRowBase);
                        break;
                }

                return ret;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

    }
}
