using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Xml.Serialization;
using System.Windows.Resources;
using System.Windows.Media.Imaging;

using Microsoft.Win32;


namespace FormGen
{
	/// <summary>
	/// Part of that class gathers windows OS limitation for writing assembly, exe file or config
	/// files to actual application folder. So that class uses non-comitting locations to get
	/// windows OS locations to used paths. 
	/// 
	/// At the moment this class own some support for serialization and deserialization of XML for
	/// float app configs. I just did not dig in much to more generol mechanisms for this. And while
	/// it is convineint for some app I have to make less convinient for others. So for now this
	/// compromise solution.
	/// 
	/// Part of functions in that class are here to give application ability to look fine in the working
	/// system. It is about windows standards, look and feel things that application utilize. Also some
	/// functions limited to filesystem support are in this class as well.
	/// </summary>
	public static class FS
	{


		#region Static Data

		/// <summary>
		/// Holds only the bare file name; ConfigFileName joins it with ConfigFolder.
		/// </summary>
		private static readonly string _configFileName;

		private static readonly string _shortAssemblyName;

		#endregion


		#region Application Directories and Paths

		/// <summary>
		/// Fully qualified path to location where application resides. That value include exe file
		/// name.
		/// </summary>
		[ SuppressMessage( "Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations",
			Justification = "There is two cases - in first one case it will never fail. And in" +
			" the second one it will fail generically." ) ]
		public static string AppPath
		{
			get
			{
				// MainModule is the running process's executable. When this code is hosted by
				// another process, the path names the host's file rather than this assembly's.
				return System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
			}
		}


		/// <summary>
		/// File name of an application. It does not contain full path to file, just the file name.
		/// </summary>
		public static string AppFile
		{
			get
			{
				return Path.GetFileName( AppPath );
			}
		}

		/// <summary>
		/// The application name is located in the file name without extension. That value differs
		/// from assembly name.
		/// </summary>
		public static string AppName
		{
			get
			{
				return Path.GetFileNameWithoutExtension( AppPath );
			}
		}


		/// <summary>
		/// Path to that folder where application is located.
		/// </summary>
		public static string AppFolder
		{
			get
			{
				return System.IO.Path.GetDirectoryName( AppPath );
			}
		}


		/// <summary>
		/// Path to the folder where usually applications store their data.
		/// </summary>
		public static string AppDataFolder
		{
			// Reading this property has a side effect: the folder is created if it is missing.
			// Every path built from it therefore has an existing parent directory. Creation throws
			// when the location cannot be written.
			get
			{
				// combined own folder and application data folder
				string
					appData = Environment.GetFolderPath( Environment.SpecialFolder.ApplicationData );
				string result = Path.Combine( appData, AppName );
				// if folder does not exists we just create it
				if ( !Directory.Exists( result ) )
					Directory.CreateDirectory( result );

				return result;
			}
		}


		/// <summary>
		/// Path to the folder where application typically saves its files associated with configuration.
		/// </summary>
		public static string ConfigFolder
		{
			get
			{
				return AppDataFolder;
			}
		}


		/// <summary>
		/// Fully qualified path to the config file located in the config folder.
		/// </summary>
		public static string ConfigFileName
		{
			get
			{
				// Going through ConfigFolder makes sure the directory exists before Serialize
				// opens the file with FileMode.Create, which cannot create missing folders.
				return Path.Combine( ConfigFolder, _configFileName );
			}
		}


		/// <summary>
		/// Returns location of file that was placed inside folder where application file was found.
		/// </summary>
		/// <param name="fileName">file name without path that is about to resolve path</param>
		/// <returns>fully qualified file path</returns>
		public static string GetFileInAppFolder( string fileName )
		{
			// fileName is expected to be a bare name. Path.Combine returns fileName unchanged when
			// it is already rooted.
			return Path.Combine( AppFolder, fileName );
		}


		/// <summary>
		/// To avoid override problems for existed files function return path to file with different
		/// name in supplied folder. It can be used for clean saving files to avoid overriding
		/// existed files.
		/// </summary>
		/// <param name="fileName">fully qualified path to file</param>
		/// <returns>path to new file that actually does not exist</returns>
		public static string GenerateNewName( string fileName )
		{
			// if file does not exists return supplied name
			if ( !File.Exists( fileName ) )
				return fileName;

			// get extension - it is allowed to be empty
			string ext = System.IO.Path.GetExtension( fileName );
			// file path without extension
			string basePath = fileName.Substring( 0, fileName.Length - ext.Length );
			// Suffixes start at " (1)", and only a name that did not exist when checked is
			// returned. With "a.txt" and "a (1).txt" present, the result is "a (2).txt"; a name
			// without an extension gets "a (1)".
			int counter = 1;
			string newPath = string.Format( "{0} ({1}){2}", basePath, counter, ext );
			// try to search till we will find file name that does not exists - that is important
			// since we can't overwrite existed files by copy/move operations
			while ( File.Exists( newPath ) )
			{
				newPath = string.Format( "{0} ({1}){2}", basePath, counter, ext );
				counter++;
			}

			return newPath;
		}

		#endregion


		#region Serialization And Deserialization of XML

		/// <summary>
		/// Serializes object to text file in XML format. Since that class expects to be used
		/// to store application configurations function returns false in case of fail and trow
		/// no exceptions.
		/// </summary>
		/// <typeparam name="T">type of data we are about to store</typeparam>
		/// <param name="fileName">fully qualified path to file</param>
		/// <param name="data">data we are about to save to file</param>
		/// <returns>true on success and false on fail</returns>
		public static bool Serialize<T>( String fileName, T data )
			where T : class, new()
		{
			try
			{
				// Any exception, including XmlSerializer rejecting a type it cannot handle, ends
				// up as a false return.
				XmlSerializer serializer = new XmlSerializer( typeof( T ) );
				// FileMode.Create truncates an existing file, so the previous content is replaced,
				// not appended to.
				using ( FileStream writer = new FileStream( fileName, FileMode.Create ) )
					serializer.Serialize( writer, data );
			}
			// we are ok to save config just on best effort - so new instance of app will be more or less
			// close to state that was set last time by user
			catch ( Exception )
			{
				return false;
			}

			return true;
		}


		/// <summary>
		/// Deserialize object from the file in XML format. Since that class expects to be used
		/// to store application configurations function returns null in case of fail and trow
		/// no exceptions.
		/// </summary>
		/// <typeparam name="T">type of data we are about to store</typeparam>
		/// <param name="fileName">fully qualified path to file</param>
		/// <returns>data object or null on error, empty or missing file</returns>
		public static T Deserialize<T>( String fileName )
			where T : class, new()
		{
			try
			{
				XmlSerializer serializer = new XmlSerializer( typeof( T ) );
				// A missing file and malformed XML both come back as null, so callers must fall
				// back to their own defaults.
				using ( FileStream reader = new FileStream( fileName, FileMode.Open ) )
					return serializer.Deserialize( reader ) as T;
			}
			// we are ok to fail in reading config - application should operate fine any way - just less done
			// for customer
			catch ( Exception )
			{
				return null;
			}
		}

		#endregion


		#region Support For Resources

		/// <summary>
		/// Loads text resource by its relative path within app.
		/// </summary>
		/// <param name="relativePath">path to resource</param>
		/// <returns>empty string on failure or text on success</returns>
		public static string LoadTextResource( string relativePath )
		{
			try
			{
				// Any failure yields string.Empty, so callers cannot tell a missing resource from
				// an empty one.
				StreamResourceInfo info = Application.GetResourceStream(
					new Uri( relativePath, UriKind.Relative ) );

				// Disposing the reader also closes info.Stream.
				using ( StreamReader reader = new StreamReader( info.Stream ) )
					return reader.ReadToEnd();
			}
			// if we fail we still can live in any way
			catch ( Exception )
			{
				return string.Empty;
			}
		}


		/// <summary>
		/// Loads decoded image from resource.
		/// </summary>
		/// <param name="relativePath">path to resource</param>
		/// <returns>image on success and null on failure</returns>
		public static BitmapSource LoadImageResource( string relativePath )
		{
			try
			{
				// Only PNG data decodes here; other formats throw and the method returns null.
				// Only the first frame is returned.
				PngBitmapDecoder bitmapDecoder = new PngBitmapDecoder(
					new Uri( relativePath, UriKind.Relative ),
					BitmapCreateOptions.PreservePixelFormat,
					BitmapCacheOption.Default);

				return bitmapDecoder.Frames[ 0 ];
			}
			// we are ok to fail in loading certain resource
			catch ( Exception )
			{
				return null;
			}
		}


		/// <summary>
		/// Saves resource file to local disk.
		/// </summary>
		/// <param name="relativePath">path to resource</param>
		/// <param name="fileName">fully qualified path where to store resource</param>
		/// <returns>true on success and false on failure</returns>
		public static bool SaveResource( string relativePath, string fileName )
		{
			try
			{
				StreamResourceInfo info = Application.GetResourceStream(
					new Uri( relativePath, UriKind.Relative ) );

				// The outer using disposes the resource stream. FileMode.Create overwrites an
				// existing file at fileName, so keeping an old file needs a name from
				// GenerateNewName.
				using ( info.Stream )
				using ( FileStream outFile = new FileStream( fileName, FileMode.Create, FileAccess.Write ) )
				{
					info.Stream.CopyTo( outFile );
				}

				return true;
			}
			// we are ok to fail in saving certain resource
			catch ( Exception )
			{
				return false;
			}
		}

		#endregion


		#region Support For Dialogs

		/// <summary>
		/// Shows WPF dialog for single file selection for opening operation.
		/// </summary>
		/// <param name="owner">owner window of the dialog</param>
		/// <param name="filter">filter for file extensions (in format "Your own formatted (*.ext1, *.ext2);*.ext1;*.ext2|All files (*.*)|*.*")</param>
		/// <param name="defaultExt">default extension (in format ".ext")</param>
		/// <param name="initialDir">initial directory</param>
		/// <returns>empty string on cancel or file path on success</returns>
		public static string BrowseOpenFile( Window owner, string filter, string defaultExt, string initialDir )
		{
			// create open dialog
			OpenFileDialog dialog = new OpenFileDialog();
			// define properties
			dialog.DefaultExt = defaultExt;
			dialog.Filter = filter;
			// FilterIndex is 1-based, so this preselects the first pattern group in filter.
			dialog.FilterIndex = 1;
			dialog.Multiselect = false;
			dialog.CheckFileExists = true;
			dialog.CheckPathExists = true;
			dialog.InitialDirectory = initialDir;
			// show dialog and return results if any
			if ( dialog.ShowDialog( owner ) == true )
				return dialog.FileName.Trim();
			// other words return nothing
			return string.Empty;
		}


		/// <summary>
		/// Shows WPF dialog for single file selection for saving operation.
		/// </summary>
		/// <param name="owner">owner window of the dialog</param>
		/// <param name="filter">filter for file extensions (in format "Your own formatted (*.ext1, *.ext2);*.ext1;*.ext2|All files
		/// (*.*)|*.*")</param>
		/// <param name="defaultExt">default extension (in format ".ext")</param>
		/// <param name="initialDir">initial directory</param>
		/// <param name="defaultName">default file name</param>
		/// <returns>empty string on cancel or file path on success</returns>
		public static string BrowseSaveFile( Window owner, string filter, string defaultExt, string initialDir, string defaultName )
		{
			// create save dialog
			SaveFileDialog dialog = new SaveFileDialog();
			// define properties
			dialog.DefaultExt = defaultExt;
			dialog.Filter = filter;
			dialog.FilterIndex = 1;
			dialog.CheckPathExists = true;
			dialog.InitialDirectory = initialDir;
			// defaultName must not be null, because FixFileName calls Replace on it. Any invalid
			// characters appear as underscores in the proposed name.
			dialog.FileName = FixFileName( defaultName );
			// show dialog and return results if any
			if ( dialog.ShowDialog( owner ) == true )
				return dialog.FileName.Trim();
			// other words return nothing
			return string.Empty;
		}


		/// <summary>
		/// Opens given location on local computer as windows solution (i.e. as link to web-site or firectory path).
		/// </summary>
		/// <param name="location">path to location to open</param>
		/// <returns>true on success or false on fail</returns>
		public static bool OpenLocation( string location )
		{
			try
			{
				System.Diagnostics.Process.Start( location );
			}
			catch ( Exception ex )
			{
				// The failure is already shown to the user here, so callers need only act on the
				// false result.
				MessageBox.Show( string.Format( "Failed to open location: {0}\nReason: {1}", location, ex.Message ) );
				return false;
			}

			return true;
		}

		#endregion


		#region Support for Validation

		/// <summary>
		/// Tests whether certain string could be filename. Actually this function test for invalid
		/// filename chars.
		/// </summary>
		/// <param name="fileName">possible filename</param>
		/// <returns>true if string can be filename</returns>
		public static bool IsValidFilename( String fileName )
		{
			// definitely no - empty string cannot be file name
			if ( string.IsNullOrWhiteSpace( fileName ) )
				return false;

			// test for incorrect characters
			foreach ( char cc in fileName )
			{
				// The invalid set includes '\\', '/' and ':', so any string with a folder part
				// fails and only bare names pass.
				foreach ( char cf in Path.GetInvalidFileNameChars() )
					if ( cc == cf )
						return false;
			}

			return true;
		}


		/// <summary>
		/// Tests whether certain string could be path - i.e. could be direcrory name, filename or
		/// relative path.
		/// </summary>
		/// <param name="fileName">possible file path</param>
		/// <returns>true if string can be filename</returns>
		public static bool IsValidPath( String fileName )
		{
			// definitely no - empty string cannot be file name
			if ( string.IsNullOrWhiteSpace( fileName ) )
				return false;

			// test for incorrect characters
			foreach ( char cc in fileName )
			{
				// Only letters, digits, '-', '.', '/' and '_' are allowed. "img/logo.png" passes,
				// while "img\\logo.png" and "my file" fail. char.IsLetterOrDigit also accepts
				// non-Latin letters.
				switch ( cc )
				{
				case '-':
				case '.':
				case '/':
				case '_':
					continue;
				default:
					if ( !char.IsLetterOrDigit( cc ) )
						return false;
					break;
				}
			}

			return true;
		}

		#endregion


		#region Support For Data Cleaning

		/// <summary>
		/// Corrects supplied filename to be proper for saving to file system.
		/// </summary>
		/// <param name="fileName">filename incorrect or correct proposition</param>
		/// <returns>sanitized filename</returns>
		/// <remarks>
		/// Filename could be just filename or full path. Since we deal with strings - we can't
		/// just remove extra symbols but should substitute them, so bad symbols are replaced
		/// with underscores.
		/// </remarks>
		public static string FixFileName( string fileName )
		{
			string result = fileName;
			// The invalid set includes '\\', '/' and ':', so path separators are replaced too:
			// "a:b?.txt" becomes "a_b_.txt". A null fileName throws NullReferenceException.
			foreach ( char cc in Path.GetInvalidFileNameChars() )
				result = result.Replace( cc, '_' );

			return result;
		}

		#endregion


		#region Static constructor

		/// <summary>
		/// Constructor to initialize static parameters.
		/// </summary>
		static FS()
		{
			_configFileName = "Config.cfg";

			// Assembly.ToString() returns the full display name "Name, Version=..., Culture=...,
			// PublicKeyToken=...". The text before the first comma is the simple name.
			_shortAssemblyName = typeof( FS ).Assembly.ToString().Split( new char[] { ',' } )[ 0 ];
		}

		#endregion
	}
}
