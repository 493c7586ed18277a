using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Data;


namespace FormGen
{
	/// <summary>
	/// Contains functions to support certain UI manipulations. Those functions can gather various
	/// code pieces like wpf element search and processing etc.
	/// </summary>
	public class UI
	{
		#region Public Support Functions

		/// <summary>
		/// Converts Brush to Color for simplified comparison.
		/// </summary>
		/// <param name="brush">brush to convert</param>
		/// <returns>IntColor structure</returns>
		public static Color BrushToColor( Brush brush )
		{
			// Only SolidColorBrush has a single color. Null, gradient and other brushes all return
			// default(Color), so they compare equal to one another.
			SolidColorBrush singleColorBrush = brush as SolidColorBrush;
			if ( singleColorBrush != null )
				return singleColorBrush.Color;
			else
				return default( Color );
		}


		// enables direct access to element of given type in visual tree by its index
		// (descendants are searched level by level, nearest first)
		public static T FindVisualChild<T>( DependencyObject obj, int index)
			where T : DependencyObject
		{
			// The search is breadth-first: index counts matches in level order from 0, nearest
			// level first. obj itself is never counted, and index must be non-negative.
			List<T> items = new List<T>();
			Queue<DependencyObject> parents = new Queue<DependencyObject>();
			parents.Enqueue( obj );
			// Expansion stops once index + 1 matches are collected, so deeper levels are not
			// visited.
			while ( parents.Count > 0 && items.Count <= index )
			{
				obj = parents.Dequeue();
				int count = VisualTreeHelper.GetChildrenCount(obj);
				for ( int i = 0; i < count; ++i )
				{
					DependencyObject child = VisualTreeHelper.GetChild(obj, i);
					if ( child is T )
						items.Add(child as T);
					parents.Enqueue( child );
				}
			}
			// Returns null when the tree holds index or fewer matches of type T.
			if ( items.Count > index )
				return items[index];
			else
				return null;
		}


		// finds nearest element of given type up the visual tree
		public static T FindVisualParent<T>( DependencyObject obj )
			where T : DependencyObject
		{
			// The walk starts at obj itself, so obj is returned when it already is T. Returns null
			// once the root has been passed.
			while ( obj != null && !( obj is T ) )
				obj = VisualTreeHelper.GetParent( obj );
			return obj as T;
		}


		/// <summary>
		/// Validates provided controls with current validation rules.
		/// </summary>
		/// <param name="controls">controls to be validated</param>
		/// <returns>true if all controls has valid values</returns>
		public static bool ValidateControls( params Control[] controls )
		{
			// Stops at the first failing rule and changes no error templates. Controls other than
			// TextBox have no rules and pass.
			for ( int i = 0; i < controls.Length; i++ )
			{
				Control item = controls[ i ];
				foreach ( ValidationRule rule in GetRulesList( item ) )
				{
					if ( rule != null )
					{
						ValidationResult result = rule.Validate( GetControlContent( item ), CultureInfo.CurrentCulture );
						if ( !result.IsValid )
							return false;
					}
				}
			}

			return true;
		}
		

		/// <summary>
		/// Validate control for all validation rules and show valausion results back to control.
		/// </summary>
		/// <param name="control">non-null control</param>
		/// <param name="dp">control content dependency property</param>
		/// <returns>true if fieldControl valid content presented</returns>
		public static bool ValidateControl( Control control, DependencyProperty dp )
		{
			// dp must be data-bound on control, otherwise GetBindingExpression returns null.
			// Controls other than TextBox are validated against an empty string.
			Binding binding = control.GetBindingExpression( dp ).ParentBinding;
			ValidationResult error = FindErrorForControl( control, binding.ValidationRules );
			// An invalid value gets a fresh empty ControlTemplate as its error template; a valid
			// one resets it to null.
			control.SetValue( Validation.ErrorTemplateProperty, error == null ? null : new ControlTemplate() );
			return error == null;
		}

		#endregion


		#region Support for Validation

		public static void SubscribeForValidationUI( Control control )
		{
			// Validation.ErrorEvent is raised only for bindings that have NotifyOnValidationError
			// set to true.
			control.AddHandler( Validation.ErrorEvent, new RoutedEventHandler( OnValidationError ) );
		}


		private static ValidationResult FindErrorForControl( Control control, Collection<ValidationRule> rules )
		{
			foreach ( ValidationRule rule in rules )
			{
				ValidationResult result = rule.Validate( GetControlContent( control ), CultureInfo.CurrentCulture );
				if ( !result.IsValid )
					return result;
			}

			return null;
		}


		private static void OnValidationError(object sender, RoutedEventArgs e)
		{
			ControlTemplate template = null;
			ValidationErrorEventArgs args = e as ValidationErrorEventArgs;
			if ( args != null && args.Action == ValidationErrorEventAction.Added )
				template = new ControlTemplate();

			// sender is the control the handler was added to, so the template is set there even
			// when the error came from a nested element.
			FrameworkElement element = sender as FrameworkElement;
			if ( element != null )
				element.SetValue( Validation.ErrorTemplateProperty, template );
		}
		#endregion


		#region Private Support Functions

		private static ValidationRule[] GetRulesList( Control control )
		{
			TextBox textBox = control as TextBox;
			if ( textBox != null )
			{
				// Text must be bound. The rules are copied into a new array on each call.
				Binding binding = textBox.GetBindingExpression( TextBox.TextProperty ).ParentBinding;
				ValidationRule[] textBoxRules = new ValidationRule[ binding.ValidationRules.Count ];
				binding.ValidationRules.CopyTo( textBoxRules, 0 );
				return textBoxRules;
			}

			// no rules for control
			return new ValidationRule[ 0 ];
		}


		private static string GetControlContent( Control control )
		{
			TextBox textBox = control as TextBox;
			if ( textBox != null )
				return textBox.Text;

			return string.Empty;
		}

		#endregion
	}
}
