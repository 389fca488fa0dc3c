/*
 * Base for layers that wrap one file-based data source; most descriptive properties, Save and
 * Reload pass straight through to it. The constructor requires a source, marks the layer as its
 * owner and subscribes to the source's update event. Each source change then becomes a
 * mark-as-needing-update plus a layer-updated notification. Disposal undoes the subscription,
 * removes the rules, releases the source if owned, calls the DisposeOfResources hook for
 * subclasses, and finally drops the source reference.
 */
using System;
using Valtenor;
using Valtenor.Common;
using Valtenor.Common.Tasks;
using Valtenor.Geometry;
using System.Diagnostics.CodeAnalysis;

namespace Karta.DataSources
{
    public abstract class SourceBasedMapDataLayerBase<TMapDataSource> : RulesDrivenMapDataLayerBase, IFileBased
        where TMapDataSource : class, IMapDataSource, IFileBased
    {
        bool disposed;

        /// <summary>
        /// Cleared on dispose; the pass-through members read it directly.
        /// </summary>
        TMapDataSource source;

        public event EventHandler<FileBasedSavedEventArgs> Saved;

        protected SourceBasedMapDataLayerBase(TMapDataSource source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            this.source = source;
            // Dispose releases the source only while IsSourceOwner stays true.
            IsSourceOwner = true;

            source.MapDataSourceUpdated += OnMapDataSourceUpdated;
        }

        public override BoundingBox BoundingBox
        {
            get { return source.BoundingBox; }
        }

        public override string AttributionText
        {
            get { return source.AttributionText; }
            set { source.AttributionText = value; }
        }

        public override string Description
        {
            get { return source.Description; }
        }

        public string FileName
        {
            get { return source.FileName; }
            set { source.FileName = value; }
        }

        public override bool IsReloadable
        {
            get { return source.IsReloadable; }
        }

        public bool IsSaved
        {
            get { return source.IsSaved; }
        }

        public override bool IsSystem
        {
            get { return false; }
        }

        public override bool UsesWeb
        {
            get { return false; }
        }

        
        public void Save(string destinationFileName, System.Collections.Generic.IList<string> generatedFiles)
        {
            // The event is raised only after the source's Save returns, so if it throws no
            // listener is told; the arguments name this layer, not the source.
            source.Save(destinationFileName, generatedFiles);

            // forward the Saved event
            if (Saved != null)
            {
                Saved(this, new FileBasedSavedEventArgs(this));
            }
        }


        public override void Reload(ITaskExecutionContext taskExecutionContext)
        {
            // No extra layer work here; if the source raises its update event while reloading,
            // OnMapDataSourceUpdated refreshes the layer.
            source.Reload(taskExecutionContext);
        }

        public override string ToString()
        {
            return source.ToString();
        }

        protected TMapDataSource Source
        {
            get { return source; }
        }

        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    // avoid XML serialization of Source
                    source.MapDataSourceUpdated -= OnMapDataSourceUpdated;

                    // avoid XML serialization of Rules
                    RemoveRules();
                 
                    // Releasing only when owned leaves a source that belongs elsewhere untouched.
                    if (IsSourceOwner && source != null)
                    {
                        source.ReleaseMapDataSource();
                    }

                    // Called before the source reference is cleared, so subclasses can still reach
                    // Source inside DisposeOfResources.
                    DisposeOfResources();

                    source = default(TMapDataSource);
                }

            }
            // Set even when disposing is false, so a later Dispose(true) does no cleanup.
            disposed = true;
        }

        /// <summary> 
        /// Dispose of the resources, aside from Source and Engine.
        /// Called on dispose.
        /// </summary>
        protected virtual void DisposeOfResources()
        {
        }

        void OnMapDataSourceUpdated(object sender, MapDataSourceEventArgs e)
        {
            // Marking comes before notifying, so listeners reacting to the update find the layer
            // already flagged as needing an update.
            MarkAsNeedingUpdate();
            InvokeMapDataLayerUpdated();
        }
    }
}
