/*
 * Rebuilds a configurations matrix for one subproject and hands each new matrix to a
 * caller-supplied callback when its generators, subinstallations or a generator's subgenerators
 * are added or removed. The constructor subscribes to those collections, each change event ends in
 * ApplyMatrix, and ConstructMatrix lays out a header line of columns followed by one row per
 * subinstallation. Construction builds no matrix, so callers use ForceBuild for the first one. The
 * dictionary of subgenerator collections is the state shared between registering and
 * unregistering, and Dispose detaches the handlers again.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using RENMENO.EvbeZa.Common;
using BraveVex.Workbench.ProjectComponents;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;

namespace BraveVex.UserControls.ConfigurationsMatrix
{
    public class ConfigurationsMatrixBuilder : IDisposable
    {
        /// <summary>
        /// Subproject whose collections are observed and turned into the matrix columns and rows.
        /// </summary>
        private SubprojectItem subproject;
        /// <summary>
        /// Receives each freshly built matrix, called synchronously on whichever thread raised the
        /// collection event.
        /// </summary>
        private Action<ConfigurationsMatrix> fnSetMatrix;

        /// <summary>
        /// Maps each observed generator to the exact subgenerator collection its handler was
        /// attached to, so removal detaches from that same instance.
        /// </summary>
        private Dictionary<GeneratorItem, INotifyCollectionChanged> _subgeneratorCollections = new Dictionary<GeneratorItem, INotifyCollectionChanged> ();
        
        public ConfigurationsMatrixBuilder ( SubprojectItem subproject, Action<ConfigurationsMatrix> fnSetMatrix )
        {
            this.subproject = subproject;
            this.fnSetMatrix = fnSetMatrix;

            this.RegisterTriggers ();
        }

        /// <summary>
        /// Builds and publishes a matrix on demand; this is the only way to get one before any
        /// collection changes, since construction only subscribes.
        /// </summary>
        public void ForceBuild ()
        {
            this.ApplyMatrix ();
        }

        private void ApplyMatrix ()
        {
            fnSetMatrix ( this.ConstructMatrix () );
        }

        #region register triggers to recalculate on structural changes
        /// <summary>
        /// The casts throw InvalidCastException if these collections do not raise change
        /// notifications; generators present now are registered here, later ones through
        /// OnGeneratorsCollectionChanged.
        /// </summary>
        private void RegisterTriggers ()
        {
            //register for add and remove of generators and subinstallations
            ((INotifyCollectionChanged) subproject.Generators).CollectionChanged += OnGeneratorsCollectionChanged;
            ((INotifyCollectionChanged) subproject.Subinstallations).CollectionChanged += OnSubinstallationsCollectionChanged;

            this.subproject.Generators.Iter ( each => RegisterGenerator ( each ) );
        }

        private void UnregisterTriggers ()
        {
            ((INotifyCollectionChanged) subproject.Generators).CollectionChanged -= OnGeneratorsCollectionChanged;
            ((INotifyCollectionChanged) subproject.Subinstallations).CollectionChanged -= OnSubinstallationsCollectionChanged;

            // Each current generator must have a dictionary entry, otherwise UnregisterGenerator
            // throws KeyNotFoundException.
            this.subproject.Generators.Iter ( each => UnregisterGenerator ( each ) );
        }

        private void OnGeneratorsCollectionChanged ( object sender, NotifyCollectionChangedEventArgs e )
        {
            // Only the first new or old item is registered or unregistered; other actions such as
            // Replace or Reset leave subscriptions unchanged but still rebuild.
            if ( e.Action == NotifyCollectionChangedAction.Add )
            {
                RegisterGenerator ( (GeneratorItem) e.NewItems[0] );
            } else if ( e.Action == NotifyCollectionChangedAction.Remove )
            {
                UnregisterGenerator ( (GeneratorItem) e.OldItems[0] );
            }
            // Runs after the subscription update so the rebuilt matrix reflects the new generator
            // list.
            ApplyMatrix ();
        }

        private void RegisterGenerator ( GeneratorItem gen )
        {
            // Indexer assignment replaces any earlier entry for the same generator instead of
            // throwing.
            _subgeneratorCollections[gen] = (INotifyCollectionChanged) gen.Model.Subgenerators;
            _subgeneratorCollections[gen].CollectionChanged += OnSubgeneratorsCollectionOnGeneratorChanged;
        }

        private void UnregisterGenerator ( GeneratorItem gen )
        {
            // Throws KeyNotFoundException if the generator was never registered.
            _subgeneratorCollections[gen].CollectionChanged -= OnSubgeneratorsCollectionOnGeneratorChanged;
            _subgeneratorCollections.Remove ( gen );
        }

        private void OnSubgeneratorsCollectionOnGeneratorChanged ( object sender, NotifyCollectionChangedEventArgs e )
        {
            ApplyMatrix ();
        }

        private void OnSubinstallationsCollectionChanged ( object sender, NotifyCollectionChangedEventArgs e )
        {
            ApplyMatrix ();
        }
        
        #endregion

        private ConfigurationsMatrix ConstructMatrix ()
        {
            var headers = new List<MatrixItem> ();
            var rows = new List<IList<MatrixItem>> ( subproject.Subinstallations.Count );

            // Despite its name, this counter numbers header columns: TopLeft gets (0, 0) and each
            // later header gets 0 then the counter. With two generators the headers are TopLeft 0,
            // generators 1 and 2, PeakPower 3, PowerRatio 4, Efficiency 5 and Trash 6, giving
            // seven columns.
            int currentRow = 0;

            //add fixed fields to the left
            headers.Add ( new TopLeftHeaderItem ( currentRow++, 0 ) );
            this.subproject.Generators.Iter ( x => headers.Add ( new GeneratorHeaderItem ( 0, currentRow++, x ) ) );
            headers.Add ( new PeakPowerHeaderItem ( 0, currentRow++ ) );
            headers.Add ( new PowerRatioHeaderItem ( 0, currentRow++ ) );
            headers.Add ( new EfficiencyHeaderItem ( 0, currentRow++ ) );
            headers.Add ( new TrashHeaderItem ( 0, currentRow++ ) );

            //add sub installation rows
            currentRow = 1;
            // Row numbering restarts at 1 because row 0 is the header line; each subinstallation
            // yields one row whose cells follow the header order.
            foreach ( SubinstallationItem subInst in subproject.Subinstallations )
            {
                var row = new List<MatrixItem> ( headers.Count );

                // The column advances once per header, so each cell's column equals its header's
                // position in the list.
                int column = 0;
                //create a row by combining fields from all lists
                foreach ( MatrixItem matrixItem in headers )
                {
                    if ( matrixItem is TopLeftHeaderItem )
                    {
                        row.Add ( this.GetSubinstItem ( subInst, currentRow, column ) );
                    }
                    if ( matrixItem is GeneratorHeaderItem )
                    {
                        // A generator cell holds only those trackers of this subinstallation that
                        // are linked to that generator's subgenerators.
                        row.Add ( this.GetMppTrackerItem ( subInst, ((GeneratorHeaderItem)matrixItem).Generator, currentRow, column ) );
                    }
                    if ( matrixItem is PeakPowerHeaderItem )
                    {
                        row.Add ( this.GetPeakPowerItem ( subInst, currentRow, column ) );
                    }
                    if ( matrixItem is PowerRatioHeaderItem )
                    {
                        row.Add ( this.GetPowerRatioItem ( subInst, currentRow, column ) );
                    }
                    if ( matrixItem is EfficiencyHeaderItem )
                    {
                        row.Add ( this.GetEfficiencyItem ( subInst, currentRow, column ) );
                    }
                    if ( matrixItem is TrashHeaderItem )
                    {
                        row.Add ( this.GetTrashItem ( subInst, currentRow, column ) );
                    }
                    column++;
                }

                currentRow++;
                rows.Add ( row );
            }
            var matrix = new ConfigurationsMatrix { Header = headers, Rows = rows };
            return matrix;
        }

        private SubinstallationMatrixItem GetSubinstItem ( SubinstallationItem subInst, int row, int col )
        {
            return new SubinstallationMatrixItem ( row, col, subInst);
        }

        private MppTrackerMatrixItem GetMppTrackerItem ( SubinstallationItem subInst, GeneratorItem gen, int row, int col )
        {
            // A new collection per cell, filled once by this method.
            var trackers = new System.Collections.ObjectModel.ObservableCollection<MPPTrackerItem> ();

            //check for each tracker whether the connected subgenerator is of this generator
            foreach ( MPPTrackerItem tracker in subInst.Children )
            {
                // Trackers without a connected subgenerator are skipped; for the rest the link is
                // confirmed from the generator side. Example: a tracker with ManagedEntityId 5 is
                // kept when one of this generator's subgenerators has ConnectedMPPTrackerManagedId
                // 5.
                if ( tracker.Model.ConnectedSubgeneratorManagedId != null )
                {
                    // The query is lazy and is evaluated again for every tracker.
                    var genSubgens = gen.Model.Subgenerators.Where ( x => x.ConnectedMPPTrackerManagedId != null );
                    if ( genSubgens.Any ( x => x.ConnectedMPPTrackerManagedId.Value == tracker.Model.ManagedEntityId ) )
                    {
                        trackers.Add ( tracker );
                    }
                }
            }

            return new MppTrackerMatrixItem ( row, col, subInst, trackers );
        }

        private PeakPowerMatrixItem GetPeakPowerItem ( SubinstallationItem subInst, int row, int col )
        {
            return new PeakPowerMatrixItem ( row, col, subInst );
        }

        private PowerRatioMatrixItem GetPowerRatioItem ( SubinstallationItem subInst, int row, int col )
        {
            return new PowerRatioMatrixItem ( row, col, subInst );
        }

        private EfficiencyMatrixItem GetEfficiencyItem ( SubinstallationItem subInst, int row, int col )
        {
            return new EfficiencyMatrixItem ( row, col, subInst );
        }

        private TrashMatrixItem GetTrashItem ( SubinstallationItem subInst, int row, int col )
        {
            return new TrashMatrixItem ( row, col, subInst );
        }

        /// <summary>
        /// Detaches the collection handlers added by RegisterTriggers and removes the dictionary
        /// entry of each current generator.
        /// </summary>
        public void Dispose ()
        {
            this.UnregisterTriggers ();
        }
    }
}
