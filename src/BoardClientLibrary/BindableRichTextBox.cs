using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace BoardClientLibrary
{
	/// <summary>
	/// RichTextBox control that enables binding to its Document property
	/// by using the (BindableDocument) property which is not supported in RichTextBox itself.
	/// </summary>
	public class BindableRichTextBox : RichTextBox
	{
		#region BindableDocument (RichTextBox alternative because it does not support document binding)

		/// <summary>
		/// The FlowDocument dependency property definition of
		/// the BindableDocument property that is visible to various clients of this control.
		/// </summary>
		public static readonly DependencyProperty BindableDocumentProperty =
			DependencyProperty.Register("BindableDocument",
				typeof(FlowDocument), typeof(BindableRichTextBox),
				new FrameworkPropertyMetadata(null, OnDocumentChanged));

		/// <summary>
		/// Gets or sets the value of the BindableDocument dependency property in an easy to use manner.
		/// </summary>
		public FlowDocument BindableDocument
		{
			get { return (FlowDocument)GetValue(BindableDocumentProperty); }
			set { SetValue(BindableDocumentProperty, value); }
		}

		private static void OnDocumentChanged( DependencyObject obj, DependencyPropertyChangedEventArgs args )
		{
			// The cast cannot fail because this callback is registered only for
			// BindableRichTextBox.
			var rtBox = (RichTextBox)obj;
			if (args.NewValue != null && args.NewValue is FlowDocument)
			{
				// The bound document itself becomes the control's Document.
				rtBox.Document = ( FlowDocument ) args.NewValue;
			}
			else
			{
				// A null value empties the current document's blocks instead of assigning null, so
				// the control keeps a document object and later edits still have one to work on.
				rtBox.Document.Blocks.Clear();
			}
		}

		#endregion
	}
}
