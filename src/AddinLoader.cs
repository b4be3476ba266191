/*
 * Locates and instantiates the add-in in TabsStudio.dll, which sits beside this assembly. FindType
 * loads that file, and Load creates an instance of the first type found that implements
 * IDTExtensibility2.
 */
using Extensibility;
using System;
using System.Reflection;


namespace FenreRix.TabsStudioE
{

    class AddinLoader
    {
        static public IDTExtensibility2 Load()
        {
            return Activator.CreateInstance(FindType()) as IDTExtensibility2;
        }

        static private System.Type FindType()
        {
            Assembly assembly = System.Reflection.Assembly.LoadFile(System.IO.Path.Combine(ExecutingAssemblyDirectory(), "TabsStudio.dll"));
            Type matchType = null;
            // Only the first match in GetTypes order is used; if nothing matches, the null type
            // makes Activator.CreateInstance throw.
            foreach (Type type in assembly.GetTypes())
            {
                if (typeof(IDTExtensibility2).IsAssignableFrom(type))
                {
                    matchType = type;
                    break;
                }
            }
            return matchType;
        }

        static private string ExecutingAssemblyDirectory()
        {
            return System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
        }
    }
}
