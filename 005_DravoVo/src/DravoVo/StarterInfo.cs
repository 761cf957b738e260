using System.Security.Principal;

namespace DravoVo
{
    /// <summary>
    /// Utente corrente amministratore (the board checker's fix runs elevated without asking an administrator)
    /// </summary>
    public class AdministratorInfo
    {
        public bool IsAdmin
        {
            get
            {
                try { return new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator); }
                catch { return false; }
            }
        }
    }

    /// <summary>
    /// Cosa mostra il fumetto dell'icona e per quale istanza
    /// </summary>
    public class BaloonInformation
    {
        private E_BaloonInformation _Info = E_BaloonInformation.None;
        private int _InstanceIndex = 0;

        public E_BaloonInformation Info { get { return _Info; } set { _Info = value; } }
        public int InstanceIndex { get { return _InstanceIndex; } set { _InstanceIndex = value; } }
    }

    /// <summary>
    /// Tipo macchina scritto in NIT_Config.ini [Settings] eMachineType per il programma principale
    /// (values of the main program's eMachineType, not in the repository: taken in this order)
    /// </summary>
    public enum MachineTypeForINI
    {
        ARCHI = 0,
        NEWTON = 1,
        MANUAL = 2
    }

    /// <summary>
    /// Traduttore del programma, dato dallo starter all'avvio
    /// </summary>
    public static class LanguageTranslation
    {
        private static HERO_Translater.TranslaterDrv _Translater;

        public static HERO_Translater.TranslaterDrv Translater { get { return _Translater; } set { _Translater = value; } }
    }

    /// <summary>
    /// Richiesta di un gestore aggiornamenti mostrata da frmDownloadManagerRequest
    /// </summary>
    public class frmDownloadManagerRequestArgs
    {
        private HERO_UpgradeUtilities.UpgradeDownloadManager _Sender;
        private string _RequestString;
        private HERO_UpgradeUtilities.UpdateDownloadManagerRequestEventArgs _EventArgs;

        public frmDownloadManagerRequestArgs(HERO_UpgradeUtilities.UpgradeDownloadManager pSender, string pRequestString, HERO_UpgradeUtilities.UpdateDownloadManagerRequestEventArgs pEventArgs)
        {
            _Sender = pSender;
            _RequestString = pRequestString;
            _EventArgs = pEventArgs;
        }

        public HERO_UpgradeUtilities.UpgradeDownloadManager Sender { get { return _Sender; } }
        public string RequestString { get { return _RequestString; } }
        public HERO_UpgradeUtilities.UpdateDownloadManagerRequestEventArgs EventArgs { get { return _EventArgs; } }
    }
}
