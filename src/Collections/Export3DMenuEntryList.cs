namespace Brivelin.Plugins.Export3D.Collections
{
    using System.Collections.Generic;

    /// <summary>
    /// The menu entries that the plug-in created.
    /// </summary>
    public class Export3DMenuEntryList : List<Export3DMenuEntry>
    {
    }
}
