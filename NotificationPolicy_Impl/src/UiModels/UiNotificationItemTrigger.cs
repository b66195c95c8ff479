/*
 * Bindable UI form of one notification trigger. Every setter raises PropertyChanged. The
 * SourceVariable setter and both threshold setters also pass the new value and the previous value
 * to an optional callback before they store the new value. Changes to Type and Comparer do not
 * reach that callback.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using NotificationPolicy_Contracts.Models;
using NotificationPolicy_Contracts.UiModels;

namespace NotificationPolicy_Impl.UiModels
{
	public class UiNotificationItemTrigger : IUiNotificationItemTrigger
	{
		/// <summary>
		/// Uses null strings, unlike the stored trigger's empty-string defaults, and has no
		/// callback.
		/// </summary>
		public UiNotificationItemTrigger()
		{
			Type = NotificationTriggerType.SourceValue;
			SourceVariable = null;
			Comparer = NotificationTriggerComparer.Equal;
			Threshold = null;
			Threshold2 = null;
			_variableChanged = null;
		}

		public UiNotificationItemTrigger(
			NotificationTriggerType type,
			string sourceVariable,
			NotificationTriggerComparer comparer,
			string threshold,
			string threshold2,
			Action<string, string> variableChanged = null)
		{
			Type = type;
			SourceVariable = sourceVariable;
			Comparer = comparer;
			Threshold = threshold;
			Threshold2 = threshold2;
			// Assigned after the setters above have run, so building a trigger never invokes the
			// callback for its initial values.
			_variableChanged = variableChanged;
		}

		public NotificationTriggerType Type
		{
			get { return _type; }
			set
			{
				_type = value;
				OnPropertyChanged();
			}
		}

		public string SourceVariable
		{
			get { return _sourceVariable; }
			set
			{
				// Called with the new value first and the old one second, before the field
				// changes, even when the two are equal; changing "A" to "B" calls it with ("B",
				// "A").
				_variableChanged?.Invoke(value, _sourceVariable);
				_sourceVariable = value;
				OnPropertyChanged();
			}
		}

		public NotificationTriggerComparer Comparer
		{
			get { return _comparer; }
			set
			{
				_comparer = value; 
				OnPropertyChanged();
			}
		}

		public string Threshold
		{
			get { return _threshold; }
			set 
			{
				_variableChanged?.Invoke(value, _threshold);
				_threshold = value;
				OnPropertyChanged();
			}
		}

		public string Threshold2
		{
			get { return _threshold2; }
			set
			{
				_variableChanged?.Invoke(value, _threshold2);
				_threshold2 = value;
				OnPropertyChanged();
			}
		}

		private void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Every field is an enum, a string or the delegate, so the member copy stands alone except
		/// that it keeps the same callback and invokes it on later changes.
		/// </summary>
		public IUiNotificationItemTrigger CreateDeepCopy()
		{
			var clone = (IUiNotificationItemTrigger) MemberwiseClone();
			return clone;
		}

		private NotificationTriggerType _type;
		private string _sourceVariable;
		private NotificationTriggerComparer _comparer;
		private string _threshold;
		private string _threshold2;
		private readonly Action<string, string> _variableChanged;
	}
}
