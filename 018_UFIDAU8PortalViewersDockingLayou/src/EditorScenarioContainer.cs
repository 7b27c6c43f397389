/*
 * Hosts one editor at a time in a ContentControl that stretches to fill this user control.
 * OpenEditor asks an editor part to build its control from the input and replaces whatever was
 * shown before. The owning scenario assigns Scenario after construction, and ContainerControl
 * returns this control itself.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using UFIDA.U8.Portal.Framework.MainFrames;
using UFIDA.U8.Portal.Scenario.Runtime;
using UFIDA.U8.Portal.Scenario.Common.Entities;

namespace UFIDA.U8.Portal.Viewers.DockingLayout
{
    public class EditorScenarioContainer : UserControl, IScenarioContainer
    {
        public EditorScenarioContainer()
        {
            Init();
        }

        void Init()
        {
            this.EditorContainer = new ContentControl();
            this.EditorContainer.HorizontalContentAlignment = HorizontalAlignment.Stretch;
            this.EditorContainer.VerticalContentAlignment = VerticalAlignment.Stretch;
            this.Content = this.EditorContainer;
            this.VerticalContentAlignment = VerticalAlignment.Stretch;
            this.HorizontalContentAlignment = HorizontalAlignment.Stretch;
        }
        public IScenario Scenario
        {
            get;
            set;
        }

        public UserControl ContainerControl
        {
            get { return this; }
        }

        public ContentControl EditorContainer
        {
            get;
            private set;
        }

        #region IScenarioContainer 成员


        public void BringToFront()
        {
        }
        #endregion

        #region IEditorContainer 成员

        public Control OpenEditor(IEditorPart editorPart, object input)
        {
            // If CreatePartControl returns something that is not a Control, the cast yields null,
            // so the container is emptied and null is returned.
            Control ctrl = editorPart.CreatePartControl(input) as Control;
            this.EditorContainer.Content = ctrl;
            return ctrl;
        }

        #endregion
    }

}
