/*
 * Renders the footer row of a printed page. Three cell slots (left, center, right) are filled from
 * the print template of the capsule tied to ScreenID. Read-only *Content properties return their
 * text after placeholder substitution on every read. The page number arrives through a TextBlock
 * binding's TargetUpdated event, and a changed value re-notifies the three *Content properties so
 * their bindings re-read them.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using BoardBaseClasses;
using BoardSharedStructures;
using ValetSharedStructures;
using System.Text.RegularExpressions;
using Infragistics.Windows.DataPresenter;


namespace BoardClientLibrary
{
	/// <summary>
	/// Interaction logic for FooterPrintingTemplateContent.xaml
	/// </summary>
	public partial class FooterPrintingTemplateContent : BoardBaseControl
	{
		#region Content

		/// <summary>
		/// Slot getters create an empty TemplateCellContent on first read, so bindings to
		/// FooterLeft, FooterCenter or FooterRight get an empty cell until a template supplies one.
		/// </summary>
		private TemplateCellContent m_footerLeft = null;
		private TemplateCellContent m_footerCenter = null;
		private TemplateCellContent m_footerRight = null;
		private string m_CurrentPageNumber = String.Empty;
		
		
		public TemplateCellContent FooterLeft
		{
			get
			{
				if (m_footerLeft == null)
				{
					m_footerLeft = new TemplateCellContent();
				}
				return m_footerLeft;
			}
			set
			{
				m_footerLeft = value;
				NotifyPropertyChanged("FooterLeft");
			}
		}

		public TemplateCellContent FooterCenter
		{
			get
			{
				if (m_footerCenter == null)
				{
					m_footerCenter = new TemplateCellContent();
				}
				return m_footerCenter;
			}
			set
			{
				m_footerCenter = value;
				NotifyPropertyChanged("FooterCenter");
			}
		}

		public TemplateCellContent FooterRight
		{
			get
			{
				if (m_footerRight == null)
				{
					m_footerRight = new TemplateCellContent();
				}
				return m_footerRight;
			}
			set
			{
				m_footerRight = value;
				NotifyPropertyChanged("FooterRight");
			}
		}

		public string FooterLeftContent
		{
			get
			{
				if (FooterLeft == null)
					return String.Empty;

				// Substitution is recomputed on each read rather than cached, which is why a
				// change notification alone refreshes the text after the page number changes.
				return ManageSubstitution(FooterLeft.CellTextContent);
			}
		}

		public string FooterCenterContent
		{
			get
			{
				if (FooterCenter == null)
					return String.Empty;

				return ManageSubstitution(FooterCenter.CellTextContent);
			}
		}

		public string FooterRightContent
		{
			get
			{
				if (FooterRight == null)
					return String.Empty;

				return ManageSubstitution(FooterRight.CellTextContent);
			}
		}

		/// <summary>
		/// Traduce il text string sostituendo parole chiavi in stringhe di utilizzo comune
		/// es. %data% in data con formato locale 
		/// </summary>
		/// <param name="strCaption">testo da "tradurre" da riempire con le traduzioni</param>
		/// <returns>Restituisce il testo con le sostituzioni</returns>
		private string ManageSubstitution(string strCaption)
		{
			if (string.IsNullOrEmpty(strCaption))
				return String.Empty;

			// Placeholder replacement is skipped unless the text contains '@'. Matching ignores
			// case: with a stored page number of "3", "Page @pagenumber" becomes "Page 3".
			if (strCaption.IndexOf('@') >= 0)
			{
				strCaption = Regex.Replace(strCaption, "@PageNumber", m_CurrentPageNumber, RegexOptions.IgnoreCase);

				//If the control is a generic control to retrive the title
				if (DataContext is GenericControl)
				{
					strCaption = Regex.Replace(strCaption,
						 "@Title", ((GenericControl)this.DataContext).Title,
						RegexOptions.IgnoreCase);
				}
				//or a screen
				else if (DataContext is BoardSharedStructures.Screen)
				{
					// A Screen data context supplies its ScreenName. With any other data context,
					// @Title stays in the text and is passed on unchanged to
					// ParseSubtitutionString.
					strCaption =
						Regex.Replace(strCaption, "@Title", ((BoardSharedStructures.Screen)DataContext).ScreenName, RegexOptions.IgnoreCase);
				}

			}
			//Eseguo il parsing minimale
			return BoardClientUtils.ParseSubtitutionString(strCaption, this.ScreenObj);
		}

		/// <summary>
		/// Runs when the page-number binding pushes a value into the TextBlock. Notifications are
		/// raised only when the text differs from the stored one, e.g. "1" to "2", not on a
		/// repeated "2".
		/// </summary>
		private void PageNumberTextBlock_TargetUpdated(object sender, DataTransferEventArgs e)
		{
			if (m_CurrentPageNumber != ((TextBlock)sender).Text)
			{
				m_CurrentPageNumber = ((TextBlock)sender).Text;
				NotifyPropertyChanged("FooterRightContent");
				NotifyPropertyChanged("FooterLeftContent");
				NotifyPropertyChanged("FooterCenterContent");
			}

		}

		#region ScreenID

		/// <summary>
		/// WPF calls ScreenID_Changed only when the value actually changes, so assigning the same
		/// Guid again does not reselect the template.
		/// </summary>
		public static readonly DependencyProperty ScreenIDProperty = DependencyProperty.Register("ScreenID", typeof(Guid), typeof(FooterPrintingTemplateContent), new PropertyMetadata(new PropertyChangedCallback(ScreenID_Changed)));

		public Guid ScreenID
		{
			get { return (Guid)GetValue(ScreenIDProperty); }
			set { SetValue(ScreenIDProperty, value); }
		}

		private static void ScreenID_Changed(DependencyObject dpo, DependencyPropertyChangedEventArgs e)
		{
			FooterPrintingTemplateContent footer = (FooterPrintingTemplateContent)dpo;
			// The capsule's SelectedPrintTemplate indexes its PrintTemplateList. With no capsule,
			// the template becomes null; the setter fills slots only for a non-null template, so
			// the previous footer cells stay in place.
			Capsule capsule = BoardContext.Current.GetCapsuleFromScreenID(footer.ScreenID);
			if (capsule != null)
				footer.SelectedPrintTemplate = capsule.PrintTemplateList[capsule.SelectedPrintTemplate];
			else
				footer.SelectedPrintTemplate = null;
		}
		#endregion

		#endregion

		#region Public properties
		private PrintTemplateData m_selectedPrintTemplate;

		/// <summary>
		/// Contiene le informazioni sul template di stampa da utilizzare
		/// </summary>
		public PrintTemplateData SelectedPrintTemplate
		{
			get { return m_selectedPrintTemplate; }
			set
			{
				m_selectedPrintTemplate = value;

				if (m_selectedPrintTemplate != null)
				{
					// Each footer-positioned cell replaces its slot, and if two cells share a
					// position the later one wins. Slots with no matching cell keep their earlier
					// content, and header positions are ignored.
					foreach (TemplateCellContent tcc in m_selectedPrintTemplate.TemplateCells)
					{
						if (tcc.TemplateCellPosition == TemplateCellPositionEnum.Footer_Left ||
							 tcc.TemplateCellPosition == TemplateCellPositionEnum.Footer_Center ||
							 tcc.TemplateCellPosition == TemplateCellPositionEnum.Footer_Right)
						{
							switch (tcc.TemplateCellPosition)
							{
								case TemplateCellPositionEnum.Footer_Left:
									FooterLeft = tcc;
									break;
								case TemplateCellPositionEnum.Footer_Center:
									FooterCenter = tcc;
									break;
								case TemplateCellPositionEnum.Footer_Right:
									FooterRight = tcc;
									break;
							}
						}
					}
				}
				NotifyPropertyChanged("SelectedPrintTemplate");
			}
		}

		//Allow to access the content of Screen member of ScreenID Property
		private Screen ScreenObj
		{
			get
			{
				try
				{
					// Any exception from the lookup yields null, which is the screen
					// ParseSubtitutionString then receives.
					return BoardContext.Current.GetScreen(this.ScreenID);
				}
				catch
				{
					return null;
				}
			}
		}

		#endregion

		#region Constructor
		public FooterPrintingTemplateContent()
		{
			// Required to initialize variables
			InitializeComponent();

		}
		#endregion

		protected override void OnInitialized(EventArgs e)
		{
			base.OnInitialized(e);

			// Widths are computed only when a template is present by initialization, for instance
			// when ScreenID was set in XAML. Later template changes do not recompute them.
			if (SelectedPrintTemplate != null)
				ReportingUtilities.SetColumnsWidths(leftCol, FooterLeft, centerCol, FooterCenter, rightCol, FooterRight);
		}

		private void CheckForImageAvailability()
		{
		}
	}
}
