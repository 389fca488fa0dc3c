using System;
using System.IO;
using System.Windows.Forms;

namespace Deska.FluentWindows
{
    /// <summary>
    /// A builder of one control or block, deployed into a parent container builder.
    /// </summary>
    public interface IBuilder : IDisposable
    {
        bool DebugMode { get; set; }

        string Id { get; }

        Form OwnerForm { get; }

        IBuilder Parent { get; }

        void Deploy(IContainerControlBuilder parent);

        void Undeploy(IContainerControlBuilder parent);

        /// <summary>
        /// Writes the built tree, one line per control, indented by depth.
        /// </summary>
        void Dump(TextWriter writer, int depth);

        TBuilder FindBuilder<TBuilder>(string id) where TBuilder : class, IBuilder;

        void LoadProperties();

        void StoreProperties();
    }
}
