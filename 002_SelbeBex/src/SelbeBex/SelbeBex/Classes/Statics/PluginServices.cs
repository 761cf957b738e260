using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;

namespace SelbeBex.Statics
{
    /// <summary>
    /// Classe che consente di caricare in modo dinamico delle DLL e richiamarne le relative funzioni/proprietà   
    /// </summary>
    public static class PluginServices
    {
        /// <summary>
        /// Identifies a plugin by the path of its assembly file and the full name of its type.
        /// createInstance uses both.
        /// </summary>
        public class AvailablePlugin
        {
            public string assemblyPath;
            public string className;

            public string PluginFileName
            {
                get
                {
                    string strResult = "";
                    try
                    {
                        // A null assemblyPath passes this test, and FileInfo then throws. That is
                        // caught and gives "". A path like "dir\\a.dll" gives "a.dll".
                        if (assemblyPath != "")
                        {
                            FileInfo myFileInfo = new FileInfo(assemblyPath);
                            strResult = myFileInfo.Name;
                        }
                    }
                    catch { strResult = ""; }
                    return (strResult);
                }
            }
        }
        /// <summary>
        /// Recupera all' interno di uan directory ogni DLL e calcola l'elenco di ogni classe che implementa un 
        /// determinato iterfaccia. 
        /// </summary>
        /// <param name="pStrPath">contiene il Path alla directory in cui verificare l' esistenza di plugin</param>
        /// <param name="pStrInterface">nome dell' interfaccia da cercare</param>
        public static List<AvailablePlugin> findPlugins(string pStrPath, string pStrInterface)
        {
            List<AvailablePlugin> refPluginList = new List<AvailablePlugin>();

            Assembly objDLL;
            // Only the top-level directory is searched. A missing directory throws out of
            // findPlugins, because only per-file errors are caught. A three-letter extension
            // pattern also matches longer extensions that start with "dll".
            string[] strFiles =
                Directory.GetFileSystemEntries(pStrPath, "*.dll");

            for (int i = 0; i < strFiles.Length; i++)
            {
                try
                {

                    // Files that are not loadable .NET assemblies are skipped. A loaded assembly
                    // stays loaded for the life of the AppDomain.
                    objDLL = Assembly.LoadFrom(strFiles[i]);
                    examineAssembly(objDLL, pStrInterface, refPluginList);
                }
                catch (Exception )
                {
                    continue;
                }
            }
            return refPluginList;
        }

        /// <summary>
        /// Recupera la classe indicata 
        /// </summary>
        /// <param name="pAssemblyPath">path della DLL</param>
        /// <param name="pClassName">Nome della classe da cercare</param>
        public static object createInstance(string pAssemblyPath, string pClassName)
        {
            AvailablePlugin p = new AvailablePlugin();
            p.assemblyPath = pAssemblyPath;
            p.className = pClassName;

            return createInstance(p);
        }

        /// <summary>
        /// Null means the assembly could not be loaded, the type was not found, or its constructor
        /// failed. CreateInstance needs a public parameterless constructor.
        /// </summary>
        public static object createInstance(AvailablePlugin pPluginInfo)
        {
            Assembly asm;
            object obj;
            try
            {
                asm =
                    Assembly.LoadFrom(pPluginInfo.assemblyPath);
                obj =
                    asm.CreateInstance(pPluginInfo.className);
            }
            catch (Exception)
            {
                return null;
            }
            return obj;
        }

#region Below this is internal
        /// <summary>
        /// Aggiunge all' elenco dato ogni classe pubblica non astratta della DLL che implementa l' interfaccia indicata.
        /// </summary>
        /// <param name="objDLL">DLL da esaminare</param>
        /// <param name="strInterface">nome dell' interfaccia da cercare</param>
        /// <param name="pPluginList">elenco dei plugin trovati</param>
        private static void examineAssembly(Assembly objDLL, string strInterface, List<AvailablePlugin> pPluginList)
        {
            try
            {
                // If any type in the assembly cannot be loaded, GetTypes throws before the loop,
                // and the assembly adds nothing.
                foreach (System.Type type in objDLL.GetTypes())
                {
                    if (type.IsPublic)
                    {
                        // Interfaces and static classes also carry the Abstract attribute, so this
                        // test excludes them too.
                        if ((type.Attributes & TypeAttributes.Abstract) != TypeAttributes.Abstract)
                        {
                            // The interface is matched by name, ignoring case.
                            Type typeInt = type.GetInterface(strInterface, true);
                            if (typeInt != null)
                            {
                                AvailablePlugin tmpAP = new AvailablePlugin();
                                tmpAP.assemblyPath = objDLL.Location;
                                tmpAP.className = type.FullName;
                                
                                pPluginList.Add(tmpAP);
                                
                            }
                        }
                    }
                }
            }
            catch (Exception )
            {

            }                       
        } 
#endregion
        

    }

    
}
