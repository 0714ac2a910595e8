/*
 * Property-grid editor that lets a designer pick a file in an open-file dialog and stores the
 * choice as a string path. EditValue first asks the host for the editor service and for the active
 * document's folder, then opens the dialog in that folder. A file under that folder becomes a
 * "./"-relative path with forward slashes; a file elsewhere can be copied into the folder or kept
 * as an absolute path. GetEditStyle reports a modal style, so the grid shows the button that leads
 * to EditValue.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Infragistics.WebUI.Design
{
	public sealed class FilePathUIEditor : UITypeEditor
	{
		/// <summary>
		/// Static, so one form is shared by every editor instance; it is set only through
		/// setDesignerForm.
		/// </summary>
		private static Form parentForm;

		internal static void setDesignerForm(Form _parentForm)
		{
			parentForm = _parentForm;
		}
		
		/// <summary>
		/// Set on each EditValue call. The dialog opens only when the host supplies this service,
		/// but it is shown with ShowDialog and not through the service.
		/// </summary>
		private IWindowsFormsEditorService edSvc = null;

		public FilePathUIEditor()
		{
		}

		/// <summary>
		/// Finds a COM type by a fixed CLSID and asks the provider for a service of that type. It
		/// then reads ActiveDocument and that document's Path through late-bound property calls.
		/// Returns an empty string when the type, the service or the active document is missing,
		/// and null when Path is not a string.
		/// </summary>
		private string getActiveDocumentPath(IServiceProvider provider)
		{
			Guid dteGuid = new Guid("04a72314-32e9-48e2-9b87-a63603454f3e");
			Type dteType = Type.GetTypeFromCLSID(dteGuid, false);
			if (dteType != null)
			{
				object dte = provider.GetService(dteType);
				if (dte != null)
				{
					BindingFlags flags = BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.Public;
					object activeDocument = dteType.InvokeMember("ActiveDocument", flags, null, dte, new object[0]);
					if (activeDocument != null)
					{
						object documentPath = activeDocument.GetType().InvokeMember("Path", flags, null, activeDocument, new object[0]);
						return documentPath as string;
					}
				}
			}
			return string.Empty;
		}

		[System.Runtime.InteropServices.ComVisible(false)]
		public override object EditValue(ITypeDescriptorContext context,
			IServiceProvider provider, object value)
		{					
			// Without an instance being edited or a provider, the value is returned unchanged.
			if (context != null && context.Instance != null && provider != null)
			{
				edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
				string documentPath = getActiveDocumentPath(provider);
				// Saved so it can be restored after the dialog, which can change the process's
				// current directory while the user browses.
				string currentDirectory = Directory.GetCurrentDirectory();

				if (edSvc != null)
				{
					OpenFileDialog OFDialog = new OpenFileDialog();
					OFDialog.Title = SR.GetString("FilePathEditor_Title");
					OFDialog.DefaultExt = SR.GetString("FilePathEditor_Ext");
					OFDialog.Filter = SR.GetString("FilePathEditor_Filter");
					string baseDirectory = documentPath != null ? documentPath : Directory.GetCurrentDirectory();
					OFDialog.InitialDirectory = baseDirectory;

					DialogResult Result = OFDialog.ShowDialog();			

					if (Result==DialogResult.OK) 
					{
						// The appended backslash lets the prefix test below also match a file that
						// sits directly in the base folder.
						string selectedDirectory = Path.GetDirectoryName(OFDialog.FileName) + "\\";
						string RelativePath = null;

						// Case-insensitive prefix test. With a base of C:\site\ and a chosen file
						// C:\site\img\a.gif, the remainder is img\ and the result is ./img/a.gif.
						// A file directly in the base folder gives ./a.gif.
						if (selectedDirectory.ToLower(CultureInfo.InvariantCulture).StartsWith(baseDirectory.ToLower(CultureInfo.InvariantCulture)))
						{
							string fileName = Path.GetFileName(OFDialog.FileName);
							RelativePath = selectedDirectory.Substring(baseDirectory.Length);
							if (RelativePath.Length == 0)
							{
								RelativePath = "./" + fileName;
							}
							else
							{
								RelativePath = "./" + RelativePath + fileName;
							}
							RelativePath = RelativePath.Replace("\\", "/");
							value = RelativePath;
						}
						else
						{
							// Outside the base folder, the user chooses between copying the file
							// into it or keeping the absolute path.
							DialogResult answer = MessageBox.Show(SR.GetString("FilePathEditor_CopyMessage"), SR.GetString("FilePathEditor_Title"), MessageBoxButtons.YesNo);
							if (answer == DialogResult.Yes)
							{
								string targetFile = baseDirectory + Path.DirectorySeparatorChar;
								targetFile += Path.GetFileName(OFDialog.FileName);
								// If a file of that name exists and the user declines to overwrite
								// it, the method returns at once with "./" placed before the
								// chosen file's full path, slashes turned forward.
								if (File.Exists(targetFile))
								{
									answer = MessageBox.Show(SR.GetString("FilePathEditor_FileOverwrite"), SR.GetString("FilePathEditor_Title"), MessageBoxButtons.YesNo);
									if (answer == DialogResult.No)
									{
										RelativePath = OFDialog.FileName;
										RelativePath = RelativePath.Replace("\\", "/");
										value = "./" + RelativePath;
										return value;
									}
								}
								// Overwriting is allowed because the user either confirmed it or
								// no file existed. The stored value is then "./" plus the file
								// name alone.
								File.Copy(OFDialog.FileName, targetFile, true);
								RelativePath = OFDialog.FileName;
								value = "./" + Path.GetFileName(RelativePath);
							}
							else
							{
								// Declining the copy keeps the absolute path with its backslashes.
								value = OFDialog.FileName;
							}
						}
					}	

					// Puts back the directory saved before the dialog.
					Directory.SetCurrentDirectory(currentDirectory);
				}
			}

			return value;
		}

		[System.Runtime.InteropServices.ComVisible(false)]

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			// Modal style makes the grid show a button that opens EditValue; without an instance,
			// the base style is used.
			if (context!=null && context.Instance!=null)
			{
				return UITypeEditorEditStyle.Modal;
			}
			
			return base.GetEditStyle(context);
		}


		[System.Runtime.InteropServices.ComVisible(false)]

		public override bool GetPaintValueSupported(ITypeDescriptorContext context)
		{
			// No value preview is painted in the grid.
			return false;
		}
	}
}
