// Stand-in for the legacy COM licence object NIT_Licence.NIT_ModLicenceClass (a VB6 server reached through COM
// interop on Windows) that the starter asks whether the machine was registered with the old licence
// (InstanceSettings.CheckForPreviousRegistration). It always answers "not registered": the licence of HERO_License
// stays the only one in force. The legacy string cipher is not known: DeCriptaStringa gives the text back as it is.
namespace NIT_Licence
{
    public class NIT_ModLicenceClass
    {
        private string _Modules = "";

        public void Attiva(ref string pModules)
        {
            _Modules = pModules;
        }

        public bool Registrato(string pModule, string pSubModule)
        {
            return false;
        }

        public string DeCriptaStringa(string pString)
        {
            return pString;
        }
    }
}
