/*
 * Renders the header row of a printed page: three cell slots take the header-positioned cells of a
 * print template, and read-only *Content properties return their text after placeholder
 * substitution. The template comes from the global BoardContext. It is the blackboard capsule's
 * selected template when the resolved screen is a print-management screen, and otherwise the
 * current capsule's. Selection runs lazily on the first read of SelectedPrintTemplate (forced by
 * the constructor), again whenever ControlToPrint changes, and on every substitution. The screen
 * is resolved from ControlToPrint or, failing that, from the enclosing report page's source
 * visual.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using BoardBaseClasses;
using BoardSharedStructures;
using ValetSharedStructures;
using Infragistics.Windows.Reporting;
using Infragistics.Windows.DataPresenter;
using System.Windows.Data;

namespace BoardClientLibrary
{
	/// <summary>
	/// Interaction logic for HeaderPrintingTemplateContent.xaml
	/// </summary>
	public partial class HeaderPrintingTemplateContent : BoardBaseControl
	{
		//Stringhe di testo usate come elementi di templante dai template di default
		private string m_headerLeftContent = string.Empty;
		private string m_headerCenterContent = string.Empty;
		private string m_headerRightContent = string.Empty;

		#region Control to print

		/// <summary>
		/// Changing the printed control reselects the template. ScreenObj checks ControlToPrint
		/// first, so it may now resolve a different screen and take a different branch in
		/// ManagePrintingTemplate.
		/// </summary>
		public static readonly DependencyProperty ControlToPrintProperty = DependencyProperty.Register(
			  "ControlToPrint",
			  typeof(UIElement),
			  typeof(HeaderPrintingTemplateContent),
			  new PropertyMetadata(ControlToPrint_Changed)
		);

		#region Event Management
		private static void ControlToPrint_Changed(DependencyObject dpo, DependencyPropertyChangedEventArgs e)
		{
			HeaderPrintingTemplateContent header = dpo as HeaderPrintingTemplateContent;

			ManagePrintingTemplate(header);

			CreateLabel(header);
		}

		private static void ManagePrintingTemplate(HeaderPrintingTemplateContent header)
		{
			//Se sono nella schermata di stampa UNICAMENTE di un grafico uso il template specificato sull'oggetto dei parametri di stampa.
			//Viene aggiunto per correggere un problema di errore
			if (header.ScreenObj!=null && header.ScreenObj.ScreenType == ScreenType.printManagement)
			{ 
				// The return keeps the current-capsule assignment below from overriding the
				// blackboard capsule's template.
				header.SelectedPrintTemplate = BoardContext.Current.CurrentBlackBoardCapsule.PrintTemplateList[BoardContext.Current.CurrentBlackBoardCapsule.SelectedPrintTemplate];

				return;
			}

			// With no current capsule and no print-management screen, the template is left
			// unchanged, so it may stay null.
			if (BoardContext.Current.CurrentCapsule != null)
				header.SelectedPrintTemplate = BoardContext.Current.CurrentCapsule.PrintTemplateList[BoardContext.Current.CurrentCapsule.SelectedPrintTemplate];

		
		}


		private static void Title_Changed(DependencyObject dpo, DependencyPropertyChangedEventArgs e)
		{
			HeaderPrintingTemplateContent header = dpo as HeaderPrintingTemplateContent;

			CreateLabel(header);
		}

		#endregion
		public UIElement ControlToPrint
		{
			get { return (UIElement)GetValue(ControlToPrintProperty); }
			set { SetValue(ControlToPrintProperty, value); }
		}

		#endregion

		public static readonly DependencyProperty TitleProperty =
			  DependencyProperty.Register(
					"Title",
					typeof(Object),
					typeof(HeaderPrintingTemplateContent),
					new PropertyMetadata(Title_Changed)
			 );


		public Object Title
		{
			get { return GetValue(TitleProperty); }
			set { SetValue(TitleProperty, value); }
		}

		private PrintTemplateData m_SelectedPrintTemplate;

		public PrintTemplateData SelectedPrintTemplate
		{
			get
			{
				// While no template is stored, every read retries the selection, so the getter can
				// still return null if the context offers none.
				if (m_SelectedPrintTemplate == null)
				{
					ManagePrintingTemplate(this);
				}
				return m_SelectedPrintTemplate;
			}
			set
			{
				m_SelectedPrintTemplate = value;

				// Requires a non-null value, as TemplateCells is enumerated directly. Later cells
				// for the same header position replace earlier ones, and slots with no matching
				// cell keep their previous content.
				foreach (TemplateCellContent tcc in m_SelectedPrintTemplate.TemplateCells)
				{
					if (tcc.TemplateCellPosition == TemplateCellPositionEnum.Header_Left ||
						 tcc.TemplateCellPosition == TemplateCellPositionEnum.Header_Center ||
						 tcc.TemplateCellPosition == TemplateCellPositionEnum.Header_Right)
					{
						switch (tcc.TemplateCellPosition)
						{
							case TemplateCellPositionEnum.Header_Left:
								HeaderLeft = tcc;
								break;
							case TemplateCellPositionEnum.Header_Center:
								HeaderCenter = tcc;
								break;
							case TemplateCellPositionEnum.Header_Right:
								HeaderRight = tcc;
								break;
						}
					}
				}
				NotifyPropertyChanged("SelectedPrintTemplate");
			}

		}

		#region Content

		private TemplateCellContent m_headerLeft = null;

		public TemplateCellContent HeaderLeft
		{
			get
			{
				if (m_headerLeft == null)
				{
					m_headerLeft = new TemplateCellContent();
				}
				return m_headerLeft;
			}
			set
			{
				m_headerLeft = value;
				NotifyPropertyChanged("HeaderLeft");
			}
		}

		private TemplateCellContent m_headerCenter = null;

		public TemplateCellContent HeaderCenter
		{
			get
			{
				if (m_headerCenter == null)
				{
					m_headerCenter = new TemplateCellContent();
				}
				return m_headerCenter;
			}
			set
			{
				m_headerCenter = value;
				NotifyPropertyChanged("HeaderCenter");
			}
		}

		private TemplateCellContent m_headerRight = null;

		public TemplateCellContent HeaderRight
		{
			get
			{
				if (m_headerRight == null)
				{
					m_headerRight = new TemplateCellContent();
				}
				return m_headerRight;
			}
			set
			{
				m_headerRight = value;
				NotifyPropertyChanged("HeaderRight");
			}
		}

		public string HeaderLeftContent
		{
			get
			{
				if (HeaderLeft == null)
					return string.Empty;

				// Recomputed on each read, so a change notification is enough to refresh the text.
				return ManageSubstitution(HeaderLeft.CellTextContent);
			}
		}

		public string HeaderCenterContent
		{
			get
			{
				if (HeaderCenter == null)
					return string.Empty;

				return ManageSubstitution(HeaderCenter.CellTextContent);
			}
		}

		public string HeaderRightContent
		{
			get
			{
				if (HeaderRight == null)
					return string.Empty;

				return ManageSubstitution(HeaderRight.CellTextContent);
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
				return string.Empty;

			if (strCaption.IndexOf('@') >= 0)
			{
				// @PageNumber is replaced first and case-insensitively: with page "4",
				// "@pagenumber / @Title" becomes "4 / " followed by the title.
				strCaption = Regex.Replace(strCaption, "@PageNumber", m_CurrentPageNumber, RegexOptions.IgnoreCase);

				//If the control is a generic control to retrive the title
				if (DataContext is GenericControl)
				{
					strCaption = Regex.Replace(strCaption,
						 "@Title", ((GenericControl)this.DataContext).Title,
						RegexOptions.IgnoreCase);
				}
				else
				{
					// Unlike the footer, any data context other than GenericControl falls back to
					// the Title property instead of leaving @Title untouched.
					strCaption = Regex.Replace(strCaption,
						 "@Title", Convert.ToString(Title),
						RegexOptions.IgnoreCase);
				}

			}
			//Eseguo il parsing minimale
			ManagePrintingTemplate(this);

			// The template has just been reselected from the current context, which can reassign
			// the header slots during a read. ScreenObj is then resolved anew, possibly by walking
			// the visual tree.
			return BoardClientUtils.ParseSubtitutionString(strCaption, this.ScreenObj);
		}

		private void PageNumberTextBlock_TargetUpdated(object sender, DataTransferEventArgs e)
		{
			if (m_CurrentPageNumber != ((TextBlock)sender).Text)
			{
				m_CurrentPageNumber = ((TextBlock)sender).Text;
				NotifyPropertyChanged("HeaderRightContent");
				NotifyPropertyChanged("HeaderLeftContent");
				NotifyPropertyChanged("HeaderCenterContent");
			}

		}

		#endregion

		private string m_CurrentPageNumber = string.Empty;

		#region Constructor
		public HeaderPrintingTemplateContent()
		{
			// Reading the property here triggers template selection before InitializeComponent, so
			// the slots are filled before XAML bindings first read them. ControlToPrint is not yet
			// set at this point.
			PrintTemplateData prt = SelectedPrintTemplate;
			// Required to initialize variables
			InitializeComponent();

		}
		#endregion

		protected override void OnInitialized(EventArgs e)
		{
			base.OnInitialized(e);

			if (SelectedPrintTemplate != null)
				ReportingUtilities.SetColumnsWidths(leftCol, HeaderLeft, centerCol, HeaderCenter, rightCol, HeaderRight);
		}

		private static void CreateLabel(HeaderPrintingTemplateContent header)
		{
		}

		//Quando cambia FontSize bisogna rifare il testo
		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			if (e.Property.Name == "FontSize")
			{
				CreateLabel(this);
			}

			base.OnPropertyChanged(e);
		}

		private void CheckForImageAvailability()
		{
		}

		protected Screen ScreenObj
		{
			get
			{
				//Se per caso devo stampare un controllo
				if (ControlToPrint is GenericControl)
					return BoardContext.Current.GetScreen(((GenericControl)ControlToPrint).ScreenID);

				// Without a GenericControl to print, the screen is found through the nearest
				// ReportPagePresenter ancestor. When none is found, the result is null.
				DependencyObject target = BoardClientUtils.FindVisualParent(this, typeof(ReportPagePresenter));

				if ( target== null)
				{
					return null;
				}

				// The page's Section must be an EmbeddedVisualReportSection, otherwise the cast
				// throws InvalidCastException.
				Visual visualParent = ((EmbeddedVisualReportSection)((ReportPagePresenter)target).Section).SourceVisual;

				if (visualParent == null)
				{
					return null;
				}

				// A GenericControl source maps to its screen by ScreenID. A XamDataGrid must carry
				// its Screen in Tag, and any other visual yields null.
				if (visualParent is GenericControl)
					return BoardContext.Current.GetScreen(((GenericControl)visualParent).ScreenID);
				else if (visualParent is XamDataGrid)
					return (Screen)((FrameworkElement)visualParent).Tag;
				return null;
			}
		}
	}
}
