/*
 * Lets any view act as a radio button: a tap can check it, and checking one instance unchecks the
 * others in its group. Instances live in static lists shared by the whole process: one default
 * list for instances with no group name, and one list per name. A static map remembers the last
 * checked instance of each group so it can be restored after a temporary uncheck. Static helpers
 * look up, uncheck, restore or check the default of a group by name, where null or empty means the
 * default list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
namespace Helpers.Xamarin.Behavious
{
	public class RadioBehavior : Behavior<View>
	{
		private TapGestureRecognizer tapRecognizer;
		private View _view;

		// RadioButton instances with no group go here
		static List<RadioBehavior> defaultGroup = new List<RadioBehavior>();

		// Named groups
		static Dictionary<string, List<RadioBehavior>> radioGroups = new Dictionary<string, List<RadioBehavior>>();

		public static readonly BindableProperty Id3Property =
			BindableProperty.Create("Id3", typeof(string), typeof(RadioBehavior));

		public static readonly BindableProperty Id2Property =
			BindableProperty.Create("Id2", typeof(string), typeof(RadioBehavior));

		public static readonly BindableProperty IdProperty =
			BindableProperty.Create("Id", typeof(string), typeof(RadioBehavior));

		public static readonly BindableProperty IsDefaultProperty =
			BindableProperty.Create("IsDefault", typeof(bool), typeof(RadioBehavior), false, BindingMode.TwoWay);

		public static readonly BindableProperty ReactOnTapProperty =
			BindableProperty.Create("ReactOnTap", typeof(bool), typeof(RadioBehavior), false);

		public static readonly BindableProperty CheckVisibilityProperty =
			BindableProperty.Create("CheckVisibility", typeof(bool), typeof(RadioBehavior), false);

		public static readonly BindableProperty IsCheckedProperty =
			BindableProperty.Create("IsChecked", typeof(bool), typeof(RadioBehavior), false, BindingMode.TwoWay, propertyChanged: OnIsCheckedChanged);

		public static readonly BindableProperty GroupNameProperty =
			BindableProperty.Create("GroupName", typeof(string), typeof(RadioBehavior), null, propertyChanged: OnGroupNameChanged);

		/// <summary>
		/// Keyed by group name, with the empty string standing for the default list.
		/// OnIsCheckedChanged and UnCheckAllTemporary write it, and CheckLastChecked reads it.
		/// </summary>
		static Dictionary<string, RadioBehavior> _lastChecked = new Dictionary<string, RadioBehavior>();
		public RadioBehavior()
		{
			// Every instance starts in the default list. When GroupName is first set, its old
			// value is null, so OnGroupNameChanged removes the instance from the default list
			// before adding it to the named one.
			defaultGroup.Add(this);
		}

		/// <summary>
		/// Raised with the group name, which may be null, each time an instance becomes checked.
		/// </summary>
		public static event Action<string> OnChecked;

		public string Id => (string)GetValue(IdProperty);

		public bool ReactOnTap => (bool)GetValue(ReactOnTapProperty);

		public bool IsDefault
		{
			get => (bool)GetValue(IsDefaultProperty);
			set => SetValue(IsDefaultProperty, value);
		}
		public bool CheckVisibility => (bool) GetValue(CheckVisibilityProperty);

		public bool IsChecked
		{
			get => (bool)GetValue(IsCheckedProperty);
			set => SetValue(IsCheckedProperty, value);
		}

		static void OnIsCheckedChanged(BindableObject bindable, object oldValue, object newValue)
		{
			RadioBehavior radioButton = (RadioBehavior)bindable;
			string groupName = radioButton.GroupName;
            if ((bool)newValue)
            {
				List<RadioBehavior> group = null;
				_lastChecked[groupName ?? string.Empty] = radioButton;

                if (string.IsNullOrEmpty(groupName))
                {
                    group = defaultGroup;

                }
                else
                {
                    // A non-empty GroupName was registered in radioGroups by OnGroupNameChanged
                    // when it was set, so this lookup finds the instance's list.
                    group = radioGroups[groupName];

                }
                foreach (RadioBehavior radio in group)
                {
                    if (radio != radioButton && radio.IsChecked)
                    {
                        // With CheckVisibility set, another checked instance is unchecked only
                        // inside a Syncfusion ListViewItem whose Visibility is true. If it has no
                        // such ancestor, or that item is hidden, it stays checked.
                        if (radio.CheckVisibility)
                        {
							var parent = radio._view?.Parent;
							while (parent != null)
							{
								if (parent is Syncfusion.ListView.XForms.ListViewItem item)
                                {
									if (!item.Visibility)
                                    {
										break;
                                    }
									radio.IsChecked = false;
									break;
                                }
								parent = parent.Parent;
							}
                        }
                        else
                        {
							// Setting false re-enters OnIsCheckedChanged, which does nothing for
							// false, so unchecking never cascades through the group.
							radio.IsChecked = false;
                        }
                    }
                }

                OnChecked?.Invoke(groupName);
            }
		}

		public string GroupName => (string)GetValue(GroupNameProperty);

		static void OnGroupNameChanged(BindableObject bindable, object oldValue, object newValue)
		{
			RadioBehavior radioButton = (RadioBehavior)bindable;
			string oldGroupName = (string)oldValue;
			string newGroupName = (string)newValue;

			if (string.IsNullOrEmpty(oldGroupName))
			{
				defaultGroup.Remove(radioButton);
			}
			else
			{
				List<RadioBehavior> oldGroup = radioGroups[oldGroupName];

				oldGroup.Remove(radioButton);

				// An emptied named list is dropped, so radioGroups only holds names that still
				// have members.
				if (oldGroup.Count == 0)
				{
					radioGroups.Remove(oldGroupName);
				}
			}

			if (string.IsNullOrEmpty(newGroupName))
			{
				defaultGroup.Add(radioButton);
			}
			else
			{
				List<RadioBehavior> newGroup = null;

				if (radioGroups.ContainsKey(newGroupName))
				{
					newGroup = radioGroups[newGroupName];
				}
				else
				{
					newGroup = new List<RadioBehavior>();
					radioGroups.Add(newGroupName, newGroup);
				}

				newGroup.Add(radioButton);
			}
		}

		protected override void OnAttachedTo(View view)
		{
			base.OnAttachedTo(view);
			// _view is kept so that OnIsCheckedChanged can walk this view's parents when
			// CheckVisibility is set.
			_view = view;
			// An instance attached again after a detach rejoins its group.
			if (!(GetGroup(GroupName)?.Contains(this) ?? false))
				OnGroupNameChanged(this, null, GroupName);
			tapRecognizer = new TapGestureRecognizer();
			tapRecognizer.Tapped += OnTapRecognizerTapped;
			view.GestureRecognizers.Add(tapRecognizer);
		}

		protected override void OnDetachingFrom(View view)
		{
			_view = null;
			// A detached instance leaves its group, so the static lists keep no stale instances.
			var group = GetGroup(GroupName);
			group?.Remove(this);
			if (group?.Count == 0 && !string.IsNullOrEmpty(GroupName))
				radioGroups.Remove(GroupName);
			var key = GroupName ?? string.Empty;
			if (_lastChecked.TryGetValue(key, out var last) && last == this)
				_lastChecked.Remove(key);
			base.OnDetachingFrom(view);
			view.GestureRecognizers.Remove(tapRecognizer);
			tapRecognizer.Tapped -= OnTapRecognizerTapped;
		}

		void OnTapRecognizerTapped(object sender, EventArgs args)
		{
			// On iOS a tap always checks the view; elsewhere it does so only when ReactOnTap is
			// true. A tap never unchecks.
			if (ReactOnTap || Device.RuntimePlatform == Device.iOS)
				IsChecked = true;
		}

        public static void UnCheckAllTemporary(string groupName = "")
        {
			// Null becomes empty so the _lastChecked key matches the one OnIsCheckedChanged uses
			// for the default list.
			if (groupName == null)
				groupName = string.Empty;

			List<RadioBehavior> group = string.IsNullOrEmpty(groupName) ? defaultGroup : radioGroups.ContainsKey(groupName) ? radioGroups[groupName] : null;
			if (group == null)
				return;
			// Only the first checked instance, in list order, is remembered and unchecked.
			var current = group.FirstOrDefault(b => b.IsChecked);
			if (current != null)
            {
				_lastChecked[groupName] = current;
				current.IsChecked = false;
            }
        }

		public static void CheckLastChecked([NotNull] string groupName = "")
        {
            // Rechecks the stored instance, which in turn unchecks the rest of its group. Nothing
            // happens if that group was never checked.
            if (_lastChecked.TryGetValue(groupName, out var radio))
			{
				radio.IsChecked = true;
			}
        }

		public static void CheckDefault([NotNull] string groupName = "")
        {
			if (groupName == null)
				groupName = string.Empty;

			List<RadioBehavior> group = string.IsNullOrEmpty(groupName) ? defaultGroup : radioGroups.ContainsKey(groupName) ? radioGroups[groupName] : null;
			if (group == null)
				return;
			// Checks the first instance with IsDefault set, in the order instances joined the
			// group.
			var def = group.FirstOrDefault(b => b.IsDefault);
			if (def != null)
				def.IsChecked = true;
        }
		public static RadioBehavior GetChecked([NotNull] string groupName = "")
        {
			// Returns null both for an unknown group name and for a group with nothing checked.
			return (string.IsNullOrEmpty(groupName) ? defaultGroup : radioGroups.ContainsKey(groupName) ? radioGroups[groupName] : null)?.FirstOrDefault(b => b.IsChecked);
        }

		public static List<RadioBehavior> GetGroup([NotNull] string groupName = "")
        {
            // Returns the live list itself, so changes made by the caller alter group membership.
            if (!string.IsNullOrEmpty(groupName))
			{
                if (!radioGroups.ContainsKey(groupName))
					return null;
                return radioGroups[groupName];
			}
            else
			{
				return defaultGroup;
			}
		}
	}
}
