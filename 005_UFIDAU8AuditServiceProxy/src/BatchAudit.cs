/*
 * Builds the batch-audit window in code and reports the auditor's decision back to the caller. The
 * agree, disagree and abandon buttons all call Finish, which stores the chosen AuditAction in
 * AuditCode, sets DialogResult to true and closes the window. Cancel sets DialogResult to false
 * and closes. The decision buttons and both check boxes start collapsed, so the caller must switch
 * them on through the IsShow setters before showing the window. Once the window is closed, the
 * caller reads AuditCode, AuditOpinion, AuditInteraction and DialogResult.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using UFIDA.U8.Audit.BusinessInfo;

namespace UFIDA.U8.Audit.WorkList
{
    /// <summary>
    /// 批量审核界面: the auditor's opinion, the interaction and same-opinion choices, and the agree,
    /// disagree and abandon buttons, each shown only when switched on. It is opened with Show, so
    /// it keeps its own DialogResult (WPF's may only be set on a window opened with ShowDialog).
    /// </summary>
    public class BatchAudit : Window
    {
        /// <summary>
        /// AcceptsReturn lets Enter start a new line in the opinion, so a multi-line opinion
        /// reaches AuditOpinion as typed.
        /// </summary>
        private readonly TextBox opinionBox = new TextBox { AcceptsReturn = true, Height = 80, TextWrapping = TextWrapping.Wrap };
        /// <summary>
        /// Until an IsShow setter makes a control visible, the window shows only the opinion box
        /// and the cancel button.
        /// </summary>
        private readonly CheckBox sameOpinionBox = new CheckBox { Content = "相同意见", Visibility = Visibility.Collapsed };
        private readonly CheckBox interactionBox = new CheckBox { Content = "交互", Visibility = Visibility.Collapsed };
        private readonly Button agreeButton = new Button { Content = "同意", Visibility = Visibility.Collapsed };
        private readonly Button disagreeButton = new Button { Content = "不同意", Visibility = Visibility.Collapsed };
        private readonly Button abandonButton = new Button { Content = "弃审", Visibility = Visibility.Collapsed };

        public BatchAudit(string taskId)
        {
            Title = "审核 " + taskId;
            Width = 400;
            SizeToContent = SizeToContent.Height;
            // This default stays after cancel or a plain close, so AuditCode reads AuditAgree
            // whenever no decision button was clicked.
            AuditCode = AuditAction.AuditAgree;

            Button cancelButton = new Button { Content = "取消" };
            agreeButton.Click += delegate { Finish(AuditAction.AuditAgree); };
            disagreeButton.Click += delegate { Finish(AuditAction.AuditDisagree); };
            abandonButton.Click += delegate { Finish(AuditAction.AuditAbandon); };
            // DialogResult here is this class's own property, not Window's.
            cancelButton.Click += delegate { DialogResult = false; Close(); };

            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            // The order of this array sets the buttons' left-to-right order, with cancel always
            // last and always shown.
            foreach (Button b in new[] { agreeButton, disagreeButton, abandonButton, cancelButton })
            {
                b.Margin = new Thickness(4);
                b.MinWidth = 70;
                buttons.Children.Add(b);
            }
            StackPanel panel = new StackPanel { Margin = new Thickness(8) };
            panel.Children.Add(new TextBlock { Text = "审核意见" });
            panel.Children.Add(opinionBox);
            panel.Children.Add(sameOpinionBox);
            panel.Children.Add(interactionBox);
            panel.Children.Add(buttons);
            Content = panel;
        }

        public AuditAction AuditCode { get; private set; }

        public bool AuditInteraction
        {
            // IsChecked is a bool?, so both unchecked (false) and indeterminate (null) read as
            // false.
            get { return interactionBox.IsChecked == true; }
        }

        public string AuditOpinion
        {
            get { return opinionBox.Text; }
        }

        /// <summary>True after agree, disagree or abandon; false after cancel; null when the window was closed.</summary>
        public new bool? DialogResult { get; private set; }

        public bool IsShowAgreeBtn
        {
            set { agreeButton.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        public bool IsShowDisagreeBtn
        {
            set { disagreeButton.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        public bool IsShowAbandonBtn
        {
            set { abandonButton.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        public bool IsShowSameOpinion
        {
            set { sameOpinionBox.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        public bool IsShowInteraction
        {
            set { interactionBox.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        /// <summary>
        /// AuditCode and DialogResult are set before Close, so they are already set when the window
        /// closes.
        /// </summary>
        private void Finish(AuditAction action)
        {
            AuditCode = action;
            DialogResult = true;
            Close();
        }
    }
}
