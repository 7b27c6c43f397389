/*
 * Queues views with a dock state and an autohide flag, tracks each view's visibility, and maps
 * view ids to their panes. Views are queued by the AddView methods, and panes are registered with
 * AddContent. Layout then walks the queue in insertion order, passes each entry to _Layout,
 * switches autohide on through PaneSummer for flagged views, and empties the queue. Every queued
 * view needs a registered pane before Layout runs, because pane lookups use the dictionary indexer
 * and throw KeyNotFoundException for an unknown id.
 */
using System.Collections.Generic;
using UFIDA.U8.Portal.Framework.Internals;
using UFIDA.U8.Portal.Framework.Layouts;
using UFIDA.U8.Portal.TabModule;

namespace UFIDA.U8.Portal.Concrete.Layouts
{
    public class LayoutManager : ILayoutManager
    {
        #region Properties

        /// <summary>
        /// Holds one queued view's id, dock state and autohide flag until Layout consumes it.
        /// </summary>
        private class LayoutManagerEntry
        {
            public string viewId;
            public bool autohide;
            public DockState state;
 
            public LayoutManagerEntry(string viewId, DockState state, bool autohide)
            {
                this.viewId = viewId;
                this.state = state;
                this.autohide = autohide;
            }
        }

        #endregion

        #region Field

        /// <summary>
        /// Entries in call order; adding the same view twice queues it twice.
        /// </summary>
        private List<object> layoutArray = new List<object>(); 
        private bool maximized = false;

        private Dictionary<object, object> radPanes = new Dictionary<object, object>();
        /// <summary>
        /// Maps a view id to its visibility flag, stored as a boxed bool.
        /// </summary>
        private Dictionary<object, object> layoutMap = new Dictionary<object, object>();

        private PaneSummer paneSummer;

        private bool editorAreaVisible = true;

        public bool IsMaximized
        {
            get { return maximized; }
        }

        #endregion
        public LayoutManager()
        {
        }

        #region ILayoutManager Members

        public bool EditorAreaVisible
        {
            set { editorAreaVisible = value; }
            get { return editorAreaVisible; }
        }

        public void AddView(string viewId, DockState state)
        {
            // Queues the view as visible and not autohidden.
            _AddView(viewId, state, true, false);
        }

        public void AddView(string viewId, DockState state, bool visible, bool autohide)
        {
            _AddView(viewId, state, visible, autohide);
        }

        public void AddViewPlackholder(string viewId, DockState state)
        {
            // Queues the view but records it as not visible.
            _AddView(viewId, state, false, false);
        }

        public void ToggleAutoHide(string instanceID, bool hidden)
        {
            IPane rp = GetRadPane(instanceID);
            if (rp != null)
            {
                // Requires PaneSummer to be assigned whenever a pane is found.
                PaneSummer.TogglePaneAutoHide(rp);
            }
        }

        private void _AddView(string viewId, DockState state, bool visible, bool autohide)
        {
            layoutArray.Add(new LayoutManagerEntry(viewId, state, autohide));

            // Only the first registration of an id sets its visibility; later calls still add a
            // queue entry.
            if (!layoutMap.ContainsKey(viewId))
                layoutMap.Add(viewId, visible);
        }

        #endregion

        #region Housekeeping

        public PaneSummer PaneSummer
        {
            get { return paneSummer; }
            set { paneSummer = value; }
        }

        #endregion

        #region Find & Add

        private Dictionary<object, object> windowContents = new Dictionary<object, object>();

        /// <summary>
        /// Registers a pane for a view id, replacing any pane already stored under that id.
        /// </summary>
        public void AddContent(string viewId, IPane c)
        {
            if (!this.radPanes.ContainsKey(viewId))
            {
                this.radPanes.Add(viewId, c);
            }
            else
            {
                this.radPanes[viewId] = c;
            }
        }

        internal IPane GetRadPane(string instanceID)
        {
            // Throws KeyNotFoundException for an unknown id, and returns null if the stored object
            // is not an IPane.
            return radPanes[instanceID] as IPane;
        }

        #endregion

        #region LayoutManager

        public void ShowView(string viewID, bool visible)
        {
            // The view needs both a pane and a layoutMap entry, or the indexers throw.
            IPane c = radPanes[viewID] as IPane;
            if (c != null)
            {
                if (layoutMap[viewID] != null)
                {
                    layoutMap[viewID] = visible;
                }
            }
        }

        public void SetViewTop(string viewId)
        {
        }

        public void Maximize()
        {
            // The call alternates: the first call sets maximized to true, the next sets it back to
            // false.
            if (!maximized)
            {
                maximized = true;
                return;
            }

            foreach (string instanceID in layoutMap.Keys)
            {
            }

            maximized = false;
        }

        public void Minimize(string viewId)
        {
        }

        internal void Layout()
        {
            Dictionary<object, object> autoHideDic = new Dictionary<object, object>();
            // Collecting the ids in a dictionary means a view queued twice with autohide is
            // toggled once, not twice.
            foreach (LayoutManagerEntry entry in layoutArray)
            {
                _Layout(entry.viewId, entry.state);
                if (entry.autohide)
                    autoHideDic[entry.viewId] = entry.viewId;
            }

            foreach (string instanceID in layoutMap.Keys)
            {
            }

            // create autohide pane
            foreach (string viewId in autoHideDic.Keys)
            {
                ToggleAutoHide(viewId, true);
            }


            // After clearing, a later Layout call handles only views queued since this one.
            layoutArray.Clear();
            windowContents.Clear();
        }

        private void _Layout(string viewId, DockState state)
        {
            // Throws KeyNotFoundException if AddContent was never called for this view.
            object r = radPanes[viewId];

            string refid = state.RefId;
            DockState refstate = state.StateOfRef;
        }

        #endregion
    }
}
