/*
 * Content control that raises its LoadingContent event the first time it is loaded into the tree,
 * and never on later loads.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace UFIDA.U8.UAP.Runtime.View
{
    public class ContentContainer : ContentControl
    {
        /// <summary>
        /// Set after the first Loaded even when no handler is attached, so handlers added after
        /// that never run.
        /// </summary>
        private bool Contentloaded = false;

        public ContentContainer()
            : base()
        {
            this.Loaded += new RoutedEventHandler(ContentContainer_Loaded);
        }

        void ContentContainer_Loaded(object sender, RoutedEventArgs e)
        {
            if (Contentloaded)
                return;
            if (LoadingContentEvent != null)
                LoadingContentEvent(this, EventArgs.Empty);
            Contentloaded = true;
        }

        public string Id { get; set; }
        private EventHandler LoadingContentEvent;
        public event EventHandler LoadingContent
        {
            add
            {
                LoadingContentEvent += value;
            }
            remove
            {
                LoadingContentEvent -= value;
            }
        }
    }
}
