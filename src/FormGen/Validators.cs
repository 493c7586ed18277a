using System;
using System.Globalization;
using System.Windows.Controls;
using System.Text.RegularExpressions;
using System.Windows;


namespace FormGen
{
	/// <summary>
	/// Validation with option for whitespaces control.
	/// </summary>
	class AlphaNumericValidationRule : ValidationRule
	{
		/// <summary>
		/// Whitespace-only input counts as empty for AllowEmpty.
		/// </summary>
		public bool AllowEmpty { get; set; }
		public bool AllowWhitespace { get; set; }


		#region Constructors

		/// <summary>
		/// Expilicit constructor.
		/// </summary>
		public AlphaNumericValidationRule()
		{
		}

		/// <summary>
		/// Effective constructor to build validation rule with required ariability for whitespaces.
		/// </summary>
		/// <param name="allowWhitespace">whether allow whitespaces in value</param>
		/// <param name="allowEmpty">whether allow empty value</param>
		public AlphaNumericValidationRule( bool allowWhitespace, bool allowEmpty )
			: this()
		{
			AllowWhitespace = allowWhitespace;
			AllowEmpty = allowEmpty;
		}

		#endregion


		#region Validation Rule Members

		/// <summary>
		/// Null and non-string values always fail. Whitespace-only text passes only when AllowEmpty
		/// is set. Any other string is judged by Text.IsAlphaNumeric together with AllowWhitespace.
		/// </summary>
		public override ValidationResult Validate( object value, CultureInfo cultureInfo )
		{
			// we are not what we expect
			if ( value == null || !(value is string) )
				return new ValidationResult( false, "Illegal value passed" );

			// now we have real value
			string strValue = value as string;
			// check on empty value after trim
			if ( string.IsNullOrWhiteSpace( strValue ) )
				return new ValidationResult( AllowEmpty, AllowEmpty ? null : "Value cannot be empty" );

			// check on being only alphanumeric - but first modify value according to flag
			if ( Text.IsAlphaNumeric( strValue, AllowWhitespace ) )
				return new ValidationResult( true, null );
			else
				return new ValidationResult( false, "Value may contain only numbers and letters" );
		}

		#endregion
	}

	/// <summary>
	/// Validation from text field content.
	/// </summary>
	class TextValidationRule : ValidationRule
	{
		public bool AllowEmpty { get; set; }


		#region Validation Rule Members

		/// <summary>
		/// Every non-blank string passes. Only null, non-string values and blank text (unless
		/// AllowEmpty is set) fail.
		/// </summary>
		public override ValidationResult Validate( object value, CultureInfo cultureInfo )
		{
			// we are not what we expect
			if ( value == null || !(value is string) )
				return new ValidationResult( false, "Illegal value passed" );

			// now we have real value
			string strValue = value as string;
			// check on empty value after trim
			if ( string.IsNullOrWhiteSpace( strValue ) )
				return new ValidationResult( AllowEmpty, AllowEmpty ? null : "Value cannot be empty" );

			return new ValidationResult( true, null );
		}

		#endregion
	}

	/// <summary>
	/// Validation rule to support any numeric value field. It is about integer values.
	/// </summary>
	class NumericValidationRule : ValidationRule
	{
		#region Public Properties

		public bool AllowEmpty { get; set; }
		/// <summary>
		/// Min and Max both default to 0, so unless they are set only "0" passes. Both bounds are
		/// inclusive.
		/// </summary>
		public int Min { get; set; }
		public int Max { get; set; }

		#endregion


		#region Validation Members

		/// <summary>
		/// int.TryParse rejects decimals and values outside Int32. For example, "2147483648" fails
		/// as "not a valid number" rather than as out of range. Surrounding spaces and a leading
		/// sign are accepted.
		/// </summary>
		public override ValidationResult Validate( object value, CultureInfo cultureInfo )
		{
			// we are not what we expect
			if ( value == null || !( value is string ) )
				return new ValidationResult( false, "Illegal value passed" );

			// now we have real value
			string strValue = value as string;
			// check on empty value after trim
			if ( string.IsNullOrWhiteSpace( strValue ) )
				return new ValidationResult( AllowEmpty, AllowEmpty ? null : "Value cannot be empty" );

			// try to get real value
			int intValue = 0;
			if ( !int.TryParse( strValue, out intValue ) )
				return new ValidationResult( false, "Value must be a valid number" );

			// check on range
			if ( intValue < Min || intValue > Max )
				return new ValidationResult( false, string.Format( "Value must be within range {0} - {1}", Min, Max ) );

			return new ValidationResult( true, null );
		}

		#endregion
	}


	/// <summary>
	/// Validation of identifier value - it must start from letter and contain only letters and numbers.
	/// </summary>
	class IdentifierValidationRule : ValidationRule
	{
		#region Validation Rule Members

		/// <summary>
		/// Blank text is never allowed here. The blank check guarantees that strValue[0] exists,
		/// and a leading space then fails the letter test, so " ab" is rejected.
		/// </summary>
		public override ValidationResult Validate( object value, CultureInfo cultureInfo )
		{
			// we are not what we expect
			if ( value == null || !(value is string) )
				return new ValidationResult( false, "Illegal value passed" );

			// now we have real value
			string strValue = value as string;
			// check on empty value after trim
			if ( string.IsNullOrWhiteSpace( strValue ) )
				return new ValidationResult( false, "Value cannot be empty" );

			// check on first symbol to be letter
			if ( !char.IsLetter( strValue[ 0 ] ) )
				return new ValidationResult( false, "Value must start from letter, not the number" );
			
			// check on being only alphanumeric without whitespaces
			if ( Text.IsAlphaNumeric( strValue, false ) )
				return new ValidationResult( true, null );
			else
				return new ValidationResult( false, "Value may contain only numbers and letters" );
		}

		#endregion
	}

	/// <summary>
	/// Validates email value
	/// </summary>
	class EmailValidationRule : ValidationRule
	{
		#region Validation Rule Members

		public override ValidationResult Validate( object value, CultureInfo cultureInfo )
		{
			// we are not what we expect
			if ( value == null || !( value is string ) )
				return new ValidationResult( false, "Illegal value passed" );

			// now we have real value
			string strValue = value as string;
			// check on empty value after trim
			if ( string.IsNullOrWhiteSpace( strValue ) )
				return new ValidationResult( false, "Value cannot be empty" );

			// use regular expression to validate value
			Regex r = new Regex( @"^[a-zA-Z0-9]([\w\.-]*[a-zA-Z0-9])?@[a-zA-Z0-9]([\w\.-]*[a-zA-Z0-9])?\.[a-zA-Z][a-zA-Z\.]*[a-zA-Z]$" );
			if ( r.IsMatch( strValue ) )
				return new ValidationResult( true, null );
			else
				return new ValidationResult( false, "Value is not valid email address" );
		}

		#endregion
	}


	/// <summary>
	/// Checks that containe content is valid filename.
	/// </summary>
	class FilenameValidationRule : ValidationRule
	{
		#region Validation Rule Members

		/// <summary>
		/// Blank text fails. Otherwise FS.IsValidFilename decides, and it rejects any directory
		/// separator.
		/// </summary>
		public override ValidationResult Validate( object value, CultureInfo cultureInfo )
		{
			// we are not what we expect
			if ( value == null || !( value is string ) )
				return new ValidationResult( false, "Illegal value passed" );

			// now we have real value
			string strValue = value as string;
			// check on empty value after trim
			if ( string.IsNullOrWhiteSpace( strValue ) )
				return new ValidationResult( false, "Value cannot be empty" );

			// check on being valid file name
			if ( FS.IsValidFilename( strValue ) )
				return new ValidationResult( true, null );
			else
				return new ValidationResult( false, "Value is not valid file name" );
		}

		#endregion
	}


	/// <summary>
	/// Checks that containe content is valid relative path.
	/// </summary>
	class PathValidationRule : ValidationRule
	{
		public bool AllowEmpty { get; set; }


		#region Validation Rule Members

		/// <summary>
		/// Blank text passes only with AllowEmpty. Otherwise FS.IsValidPath accepts only letters,
		/// digits, '-', '.', '/' and '_'.
		/// </summary>
		public override ValidationResult Validate( object value, CultureInfo cultureInfo )
		{
			// we are not what we expect
			if ( value == null || !( value is string ) )
				return new ValidationResult( false, "Illegal value passed" );

			// now we have real value
			string strValue = value as string;
			// check on empty value after trim
			if ( string.IsNullOrWhiteSpace( strValue ) )
				return new ValidationResult( AllowEmpty, AllowEmpty ? null : "Value cannot be empty" );

			// check on being valid relative path
			if ( FS.IsValidPath( strValue ) )
				return new ValidationResult( true, null );
			else
				return new ValidationResult( false, "Value is not valid path" );
		}

		#endregion
	}


	/// <summary>
	/// Validation rule to check for unique field name.
	/// </summary>
	class UniqueFieldValidationRule : ValidationRule
	{
		/// <summary>
		/// Both must be set before validation, or Validate throws ArgumentNullException.
		/// </summary>
		public FieldsList Fields { get; set; }
		public Field OwnField { get; set; }


		#region Validation Rule Members

		/// <summary>
		/// OwnField is skipped by reference, so a field keeping its current name does not clash
		/// with itself. Names compare case-insensitively, so "Email" clashes with "email".
		/// </summary>
		public override ValidationResult Validate( object value, CultureInfo cultureInfo )
		{
			// some initial check
			if ( Fields == null || OwnField == null )
				throw new ArgumentNullException( "Fields list was not provided to the validator" );

			// we are not what we expect
			if ( value == null || !(value is string) )
				return new ValidationResult( false, "Illegal value passed" );

			// now we have real value
			string strValue = value as string;
			// check on empty value after trim
			if ( string.IsNullOrWhiteSpace( strValue ) )
				return new ValidationResult( false, "Value cannot be empty" );

			// check on duplication of field name - but we have to exclude our own field name from test
			foreach ( Field field in Fields )
				if ( !ReferenceEquals( field, OwnField ) && string.Compare( field.Name, strValue, true ) == 0 )
					return new ValidationResult( false, "Field with this name is already present - choose another name" );

			return new ValidationResult( true, null );
		}

		#endregion
	}
}
