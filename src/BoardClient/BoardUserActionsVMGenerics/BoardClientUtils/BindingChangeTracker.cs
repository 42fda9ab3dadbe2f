/*
 * Tracks whether the user has edited any value bound inside a WPF element tree. StartTracking
 * requires an initialized element. It walks the visual tree, rebuilds each TwoWay or
 * OneWayToSource binding with NotifyOnSourceUpdated turned on, and subscribes to the root's
 * SourceUpdated routed event. Any source update then sets ObjectChanged, which raises
 * PropertyChanged. StopTracking rebuilds the same bindings with notification off and unsubscribes,
 * and Dispose calls StopTracking before dropping the element.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using BoardUtilities.Globalization;

namespace BoardClientLibrary
{
	public class BindingChangeTracker : IDisposable, INotifyPropertyChanged
	{
		protected enum EventAction
		{
			Attach,
			Detach
		}

		#region Fields

		private FrameworkElement m_Obj2Track;

		private bool m_ObjectChanged = false;
		/// <summary>
		/// StartTracking clears this text before the tree walk and throws with it if it is not
		/// empty afterwards.
		/// </summary>
		string strException = "";

		#endregion //Fields

		#region Properties

		public bool ObjectChanged
		{
			get
			{
				return m_ObjectChanged;
			}
			// Raises PropertyChanged on every set, even when the value is unchanged.
			set
			{
				m_ObjectChanged = value;
				this.NotifyPropertyChanged("ObjectChanged");
			}
		}

		#endregion //Properties

		public BindingChangeTracker(FrameworkElement Obj2Track)
		{
			// Throws on every call and never assigns the tracked element.
			throw new Exception(Localize.Me("(debug) Se a qualcuno serve il change tracking chiedere a Bianchi. L'ideale sarebbe usare la funzionalita' integrata nella boardbindableclass"));
		}

		public void StartTracking()
		{
			strException = "";
			if (!m_Obj2Track.IsInitialized)
				throw new Exception(Localize.Me("(debug) The object to be tracked has not yet been initialized please move the call to the StartTracking after the initialize component"));
			ManageEvents(m_Obj2Track, EventAction.Attach);
			if (strException != "")
				throw new Exception(strException);

			// Add these lines if you want to detect user changes for Silverlight
			// elements such as DataGrid that uses Bindings internally
			m_Obj2Track.SourceUpdated += new EventHandler<DataTransferEventArgs>(element_SourceUpdated);
		}

		public void StopTracking()
		{
			ManageEvents(m_Obj2Track, EventAction.Detach);
			// A new delegate removes the earlier subscription because delegates compare equal by
			// target and method.
			m_Obj2Track.SourceUpdated -= new EventHandler<DataTransferEventArgs>(element_SourceUpdated);
		}


		protected void ManageEvents(DependencyObject m_dpObj, EventAction eventAction)
		{
			BoardClientUtils.NavigateVisualTree(m_dpObj, ManageControlsEvents, eventAction);
		}

		/// <summary>
		/// Called once for each element in the visual tree, with the EventAction boxed as
		/// actionToPerform. It always returns true.
		/// </summary>
		protected bool ManageControlsEvents(DependencyObject element, object actionToPerform)
		{
			EventAction eventAction = (EventAction)actionToPerform;

			foreach (var dpProperty in BoardClientUtils.GetDependencyProperties(element))
			{
				var binding = BindingOperations.GetBinding(element, dpProperty);
				if (binding != null)
				{
					BindingMode mode = BoardClientUtils.GetEffectiveBindingMode(element, dpProperty, binding);

					// Only check for TwoWay bindings which are the only ones
					// that make sense for control entry in UI
					if (mode == BindingMode.TwoWay || mode == BindingMode.OneWayToSource)
					{
						// A binding that is in use cannot be modified, so a clone gets the new
						// NotifyOnSourceUpdated value and replaces the original on the property.
						Binding clonedBinding = BoardClientUtils.CloneBinding(binding);
						BindingOperations.ClearBinding(element, dpProperty);
						clonedBinding.NotifyOnSourceUpdated = eventAction == EventAction.Attach;
						BindingOperations.SetBinding(element, dpProperty, clonedBinding);
					}
				}
			}
			return true;
		}

		private void element_SourceUpdated(object sender, DataTransferEventArgs e)
		{
			this.ObjectChanged = true;
		}

		#region IDisposable Members

		public void Dispose()
		{
			this.StopTracking();
			m_Obj2Track = null;
		}

		#endregion

		#region INotifyPropertyChanged Members

		[field: NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void NotifyPropertyChanged(String info)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(info));
			}
		}

		#endregion
	}
}
