using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;


namespace ZalbeTro
{
    /// <summary>
    /// Bilancia disponibile: istanza della bilancia e file della libreria che la contiene ("" = ZalbeTro)
    /// </summary>
    public class AvailableScalePlugin
    {
        protected VScale _Scale;
        protected string _FileName = "";

        public AvailableScalePlugin(VScale pScale, string pFileName)
        {
            _Scale = pScale;
            _FileName = pFileName;
        }

        public VScale Scale
        {
            get { return _Scale; }
        }

        public string FileName
        {
            get { return _FileName; }
        }
    }

    /// <summary>
    /// Selezione della bilancia seriale: le bilance di ZalbeTro e quelle delle librerie in PluginPath,
    /// la bilancia scelta e le sue impostazioni (salvate in XML con le impostazioni del dispenser)
    /// </summary>
    public class SerialScalePluginSelector
    {
        protected string _PluginPath = "";
        protected string _SelectedScaleCode = "";
        protected string _SelectedScaleFileName = "";
        protected SerialScaleSettings _SerialScaleSettings = new SerialScaleSettings();

        /// <summary>
        /// Cartella delle librerie con le bilance
        /// </summary>
        [XmlIgnore]
        public string PluginPath
        {
            get { return _PluginPath; }
            set { _PluginPath = value; }
        }

        /// <summary>
        /// Codice della bilancia scelta
        /// </summary>
        public string SelectedScaleCode
        {
            get { return _SelectedScaleCode; }
            set { _SelectedScaleCode = value; }
        }

        /// <summary>
        /// Libreria della bilancia scelta ("" = ZalbeTro)
        /// </summary>
        public string SelectedScaleFileName
        {
            get { return _SelectedScaleFileName; }
            set { _SelectedScaleFileName = value; }
        }

        /// <summary>
        /// Impostazioni della bilancia scelta
        /// </summary>
        public SerialScaleSettings SerialScaleSettings
        {
            get { return _SerialScaleSettings; }
            set { _SerialScaleSettings = value; }
        }

        /// <summary>
        /// Ritorna le bilance seriali disponibili
        /// </summary>
        /// <returns></returns>
        public List<AvailableScalePlugin> GetAvailableScales()
        {
            try
            {
                List<AvailableScalePlugin> myReturn = new List<AvailableScalePlugin>();
                AddScales(myReturn, typeof(VSerialScale).Assembly, "");
                if ((_PluginPath != null) && Directory.Exists(_PluginPath))
                {
                    foreach (string myFile in Directory.GetFiles(_PluginPath, "*.dll"))
                    {
                        try
                        {
                            AddScales(myReturn, Assembly.LoadFrom(myFile), Path.GetFileName(myFile));
                        }
                        catch
                        {
                        }
                    }
                }
                return myReturn;
            }
            catch (Exception myEx)
            {
                throw myEx;
            }
        }

        /// <summary>
        /// Sceglie la bilancia; se pLoadScaleSettings copia nelle impostazioni quelle predefinite della bilancia
        /// </summary>
        /// <param name="pScale"></param>
        /// <param name="pLoadScaleSettings"></param>
        public void SetSelectedScale(AvailableScalePlugin pScale, bool pLoadScaleSettings)
        {
            try
            {
                _SelectedScaleCode = pScale.Scale.ScaleCode;
                _SelectedScaleFileName = pScale.FileName;
                if (pLoadScaleSettings)
                {
                    _SerialScaleSettings.GetDataFromScale(pScale.Scale);
                }
            }
            catch (Exception myEx)
            {
                throw myEx;
            }
        }

        /// <summary>
        /// Ritorna la bilancia scelta con le impostazioni, null se nessuna
        /// </summary>
        /// <returns></returns>
        public VSerialScale GetSelectedScale()
        {
            try
            {
                foreach (AvailableScalePlugin myPlugin in GetAvailableScales())
                {
                    if ((myPlugin.Scale.ScaleCode == _SelectedScaleCode) && (myPlugin.FileName == _SelectedScaleFileName))
                    {
                        VSerialScale myScale = (VSerialScale)myPlugin.Scale;
                        _SerialScaleSettings.SetDataToScale(myScale);
                        return myScale;
                    }
                }
                return null;
            }
            catch (Exception myEx)
            {
                throw myEx;
            }
        }

        protected void AddScales(List<AvailableScalePlugin> pList, Assembly pAssembly, string pFileName)
        {
            foreach (Type myType in pAssembly.GetTypes())
            {
                if (typeof(VSerialScale).IsAssignableFrom(myType) && !myType.IsAbstract && (myType.GetConstructor(Type.EmptyTypes) != null))
                {
                    pList.Add(new AvailableScalePlugin((VScale)Activator.CreateInstance(myType), pFileName));
                }
            }
        }
    }
}
