using System;
using System.Collections.Generic;

namespace FI_PlugIn
{
    /// <summary>
    /// The contract of a file-info plug-in: it reads the attributes of the files whose extensions
    /// it handles. Plug-ins are "*.upa" assemblies in the plugins folder exporting a type named
    /// "cAttributeHandler" that implements this interface (cFileSystem.Load_iA_Plugins).
    /// </summary>
    public interface iAttributeHandler
    {
        string PluginName { get; }
        string PluginAuthor { get; }
        string PluginDescription { get; }

        void ShowAbout();

        /// <summary>The file's attributes, or null if the plug-in does not handle the file.</summary>
        cAttributes GetAttributes(string FilePath);

        /// <summary>Lower-case extensions with the dot, e.g. ".mp3".</summary>
        List<string> HandledExtensions { get; set; }
    }
}
