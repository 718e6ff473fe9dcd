/*
 * Lets the user pick one EHS device unit, or all of them, and a spreadsheet file, then writes the
 * file's values to each chosen device. The typed constructor filters the selected control unit's
 * devices by model number for the given event type and fills the combo box with address labels
 * converted to decimal. getListofDevices later maps the chosen label back to devices by rebuilding
 * the same labels. Browsing stores the path and enables Upload. Upload reads the first sheet,
 * walks the gadgets of the frame whose ID matches the event type's screen, and sends one value per
 * gadget entity, setting IsSuccess only when no send fails.
 */
namespace TalbeNia.View {
	#region NAMESPACES

	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using System.IO;
	using System.Xml;

	using TalbeNia.Service;
	using TalbeNia.Shared.Gadget;
	using TalbeNia.Shared;
	using TalbeNia.Shared.NASA;
	using TalbeNia.Communicator;
	using TalbeNia.Communicator.NASA;
	using System.ComponentModel.Design;

	using C1.C1Excel;
	using System.Xml.XPath;

	#endregion // NAMESPACES

	#region Using Windows.Form Class - EHSUploadDialog
	public class EHSUploadDialog : System.Windows.Forms.Form {
		#region MEMBER VARIABLES

		/// <summary>
		/// Event type passed to the constructor; it chooses the screen ID whose gadgets drive the
		/// upload.
		/// </summary>
		private EHSEvents EHSType;
		private System.Windows.Forms.TextBox txt_EHSFilePath;
		private System.Windows.Forms.Label lbl_EHSImportDialogSelectEHSFile;
		private System.Windows.Forms.Button btn_browse;
		private System.Windows.Forms.Label lbl_EHSExportDialogEHSDeviceUnits;
		private System.Windows.Forms.ComboBox cmbbx_EHSDeviceUnits;
		private System.Windows.Forms.Button btn_Upload;
		
		/// <summary>
		/// Path chosen in the browse dialog; Upload loads the workbook from it.
		/// </summary>
		private String FileName = string.Empty;
		/// <summary>
		/// Stays false unless an upload ran with every send finishing in the Done state.
		/// </summary>
		public bool IsSuccess = false;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		# endregion // MEMBER VARIABLES

		#region CONSTRUCTORS
		/// <summary>
		/// Leaves the device list empty and the labels untranslated; only the typed constructor
		/// fills them.
		/// </summary>
		public EHSUploadDialog() {
			InitializeComponent();
		}
		public EHSUploadDialog(EHSEvents type) {
			InitializeComponent();
			languageResource();

			this.EHSType = type;

			// Only H1Control devices that expose VAR_in_model_information are considered, and the
			// model value picks the family: TdmPlus takes 115–116, Tdm exactly 117, Ht 110–119 and
			// Lt 120–129, all inclusive. Any other type leaves the list empty.
			List<DeviceUnit> deviceList = new List<DeviceUnit>();
			
			if (type == EHSEvents.ImportTdmPlus) {
				foreach (KeyValuePair<int, DeviceUnit> item in ServiceManager.ControlLayerService.SelectedControlUnit.DeviceUnits) {
					if ((item.Value.Address.Class != NAddress.AddressClass.H1Control) || !item.Value.DataEntities.ContainsKey("VAR_in_model_information"))
						continue;

					double value = item.Value.DataEntities["VAR_in_model_information"].NumericValue;

					if (value >= 115 && value <= 116) {
						deviceList.Add(item.Value);
					}
				}
			}
			else if (type == EHSEvents.ImportTdm) {
				foreach (KeyValuePair<int, DeviceUnit> item in ServiceManager.ControlLayerService.SelectedControlUnit.DeviceUnits) {
					if ((item.Value.Address.Class != NAddress.AddressClass.H1Control) || !item.Value.DataEntities.ContainsKey("VAR_in_model_information"))
						continue;

					double value = item.Value.DataEntities["VAR_in_model_information"].NumericValue;

					if (value == 117) {
						deviceList.Add(item.Value);
					}
				}
			}
			else {
				if (type == EHSEvents.ImportHt) {
					foreach (KeyValuePair<int, DeviceUnit> item in ServiceManager.ControlLayerService.SelectedControlUnit.DeviceUnits) {
						if ((item.Value.Address.Class != NAddress.AddressClass.H1Control) || !item.Value.DataEntities.ContainsKey("VAR_in_model_information"))
							continue;

						double value = item.Value.DataEntities["VAR_in_model_information"].NumericValue;

						if (value >= 110 && value <= 119) {
							deviceList.Add(item.Value);
						}
					}

				}
				else if (type == EHSEvents.ImportLt) {
					foreach (KeyValuePair<int, DeviceUnit> item in ServiceManager.ControlLayerService.SelectedControlUnit.DeviceUnits) {
						if ((item.Value.Address.Class != NAddress.AddressClass.H1Control) || !item.Value.DataEntities.ContainsKey("VAR_in_model_information"))
							continue;
						
						double value = item.Value.DataEntities["VAR_in_model_information"].NumericValue;

						if (value >= 120 && value <= 129) {
							deviceList.Add(item.Value);
						}
					}
				}
			}

			// The ALL entry is added only when at least one device matched, so index 0 means ALL
			// whenever devices exist; getListofDevices relies on this.
			if (deviceList.Count > 0) {
				var allItem = new ComboboxItem();
				allItem.Text = "ALL EHS Device";
				allItem.Value = null;
				cmbbx_EHSDeviceUnits.Items.Add(allItem);
			}

			foreach (var device in deviceList)
			{
				var item = new ComboboxItem();
				// Builds the label from the address string: the first three characters are kept,
				// then the two hex digits after the first dot and the two after the last dot are
				// shown in decimal. For a string such as "AB.0A.1F" the label is "AB.10.31".
				var Address = device.Address.ToString();
				var stringsecond = Address.Substring(Address.LastIndexOf(".") + 1, 2);
				var stringfirst = Address.Substring(Address.IndexOf(".") + 1, 2);
				Address = Address.Substring(0, 3) + ConvertToDecimal(stringfirst) + "." + ConvertToDecimal(stringsecond);
				item.Text = Address;
				item.Value = device;
				cmbbx_EHSDeviceUnits.Items.Add(item);
			}

			cmbbx_EHSDeviceUnits.SelectedIndex = 0;
		}
		/// <summary>
		/// Parses a hexadecimal string and returns it in decimal, padded to at least two digits:
		/// "0A" gives "10" and "FF" gives "255". Non-hex text throws FormatException.
		/// </summary>
		private string ConvertToDecimal(string addr)
		{
			return int.Parse(addr, System.Globalization.NumberStyles.HexNumber).ToString("D2");
		}
		/// <summary>
		/// Replaces the designer's default texts with localized strings, so it must run after
		/// InitializeComponent.
		/// </summary>
		private void languageResource() {
			lbl_EHSExportDialogEHSDeviceUnits.Text = LocalText.GetInstance().GetDomainText("EHSExportDialogEHSDeviceUnits");
			lbl_EHSImportDialogSelectEHSFile.Text = LocalText.GetInstance().GetDomainText("EHSImportDialogSelectEHSFile");
			this.Text = LocalText.GetInstance().GetDomainText("EHSImportDialogText");

			btn_Upload.Text = LocalText.GetInstance().GetDomainText("EHSImportDialogUpload");
		}
		#endregion

		#region Event Handler Methods
		private void btn_browse_Click(object sender, EventArgs e) {
			OpenFileDialog fileSearch = new OpenFileDialog();
			fileSearch.Filter = "All Files (*.*)|*.*";
			fileSearch.Multiselect = false;
			// Starts in an EHSBackUp folder under the user's Documents folder.
			fileSearch.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\S-NET pro2\\EHSBackUp";

			DialogResult result = fileSearch.ShowDialog();

			if (result == DialogResult.OK) {
				this.FileName = fileSearch.FileName;

				this.txt_EHSFilePath.Text = this.FileName;

				// Upload starts disabled in the designer, so choosing a file is the only way it
				// becomes clickable.
				this.btn_Upload.Enabled = true;
			}
		}

		private void btn_Upload_Click(object sender, EventArgs e) {
			bool IsFail = false;
			List<DeviceUnit> selectedDevices = getListofDevices();

			// With no matching device the dialog closes and IsSuccess stays false.
			if (selectedDevices.Count == 0) {

				this.Close();
			} else {
				string screenId = string.Empty;

				if (this.EHSType == EHSEvents.ImportLt)
					screenId = "ID_HYDRO_HT_FSV";
				else if (this.EHSType == EHSEvents.ImportHt)
					screenId = "ID_HYDRO_LT_FSV";
				else if (this.EHSType == EHSEvents.ImportTdmPlus)	// TDM PLUS(Variable) : 115~116	
					screenId = "ID_EHS_Mono_Split_FSV";
				else if (this.EHSType == EHSEvents.ImportTdm)	// TDM(Variable) : 117	
					screenId = "ID_EHS_TDM_PLUS_FSV";

				C1.C1Excel.C1XLBook book = new C1.C1Excel.C1XLBook();
				FileStream stream = new FileStream(this.FileName, FileMode.Open, FileAccess.Read);
				// Loaded as OpenXml, so the chosen file must be in that format.
				book.Load(this.FileName, C1.C1Excel.FileFormat.OpenXml);

				List<object> data = new List<object>();

				// Row 0 is skipped; column 5 of row j becomes data[j-1], so data index k
				// corresponds to sheet row k+1, whose column 4 holds the Id.
				for (int j = 1; j < book.Sheets[0].Rows.Count; j++)
					data.Add(book.Sheets[0].GetCell(j, 5).Value);		// Write Data


				foreach (DeviceUnit device in selectedDevices) {
					// Index into data, restarted for each device so every device receives the same
					// sequence of values. Each entity visited consumes one slot, even when it is
					// skipped.
					int addValue = 0;
					// Batch packet for this device; broadcast entries accumulate here until it is
					// flushed.
					NPacket npacket = NPacket.Create(device.Address, NPacketType.Set, NDataType.UnsignedNumericalValue);
					// Find Form
					foreach (GadgetFrame frame in ServiceManager.DisplayService.Frames) {

						if (frame.ID == screenId) {
							// Element
							foreach (GadgetBase gadgets in frame.ChildGadgets) {
								// Control
								foreach (GadgetEntity entity in gadgets.GadgetEntities) {
									// Null cells and entities without a command both skip a slot,
									// which keeps later entities aligned with their rows.
									if (data[addValue] == null) {
										addValue++;
										continue;
									}
									if (entity.UserCommandInfo == null) {
										addValue++;
										continue;
									}
									
									XPathNavigator confirmPacket = ServiceManager.CommunicationService.GetMsgInfo(Convert.ToUInt16(entity.UserCommandInfo.TargetID));
									double changeValue = Convert.ToDouble(data[addValue++]);

									// addValue has already been incremented, so this reads column
									// 4 of the same row the value came from: the value in data[2]
									// comes from row 3, and its Id is read from row 3.
									int Id = Convert.ToInt16(book.Sheets[0].GetCell(addValue, 4).Value);		// Id

									// The scale comes from the message info for the target ID, so
									// 21.5 with a scale of 10 gives 215. Only the broadcast branch
									// uses it; the FSV branch passes the raw value to
									// MakeWriteData.
									double scaledValue = changeValue * NPacketParser.GetScale(confirmPacket);

									// The FSV table message is written one value at a time with a
									// MakeWriteData payload. Ids 1061–1064 and 6011 are sent as
									// signed.
									if (entity.UserCommandInfo.TargetID == (int)EnumIdTable.STR_IN_FSV_TABLE_INFORMATION) {
										FSVDataType type = FSVDataType.UnsignedInt16;

										if (Id == 1061 || Id == 1062 || Id == 1063 || Id == 1064 || Id == 6011)
										{
											type = FSVDataType.Int16;
										}
										else
										{
											type = FSVDataType.UnsignedInt16;
										}

										NPacket np = NPacket.Create(device.Address, NPacketType.Set, NDataType.UnsignedNumericalValue,(ushort)EnumIdTable.STR_IN_FSV_TABLE_INFORMATION, MakeWriteData(Id, type, changeValue ));
										// Writing Data through CRP method
										CrpResult fsvResult = ServiceManager.CommunicationService.NSend(np);
										if (fsvResult.State != CrpState.Done) {
											IsFail = true;
										}
									} else {
										// Writing Data through Broadcast method
										NMessageSet set = new NMessageSet(Convert.ToUInt16(entity.UserCommandInfo.TargetID), Convert.ToInt32(scaledValue));

										npacket.MessageSetList.Add(set);
										// Writing Data in Every 10 datapoints
										if (npacket.MessageSetList.Count == 10) {
											CrpResult result = ServiceManager.CommunicationService.NSend(npacket);
											if (result.State != CrpState.Done) {
												IsFail = true;
											}
											npacket.MessageSetList.Clear();
										}
									}
								}
								// Sends whatever the batch holds after each gadget, so fewer than
								// 10 leftover entries still go out, then empties it for the next.
								CrpResult finalResult = ServiceManager.CommunicationService.NSend(npacket);
								if (finalResult.State != CrpState.Done) {
									IsFail = true;
								}
								npacket.MessageSetList.Clear();
							}
						}
					}
				}

				stream.Close();
				stream.Dispose();

				if (!IsFail) {
					this.IsSuccess = true;
				}

				this.Close();
			}
		}


		private int ConvertStringToInt(string id) {
			return int.Parse(id);
		}

		/// <summary>
		/// Builds the 15-byte FSV write payload. Bytes 0–1 hold the Id big-endian, byte 11 is set
		/// to 1, and bytes 12–13 hold the converted value big-endian; every other byte stays zero.
		/// </summary>
		public byte[] MakeWriteData(int Id, FSVDataType type, double changeValue)
		{
			byte[] bytes = new byte[15];

			bytes[0] = (byte)(Id >> 8 & 0xFF);
			bytes[1] = (byte)(Id & 0xFF);

			bytes[11] = 1;

			int changedValue;

			// Signed Ids are multiplied by 10 and truncated. For example, -2.5 gives -25, which is
			// written as 0xFF 0xE7 through two's complement.
			if (type == FSVDataType.Int16)
			{
				changedValue = (int)(changeValue * 10);
				bytes[12] = (byte)(changedValue >> 8 & 0xFF);
				bytes[13] = (byte)(changedValue & 0xFF);
			}
			else
			{
				// These two Ids are divided by 10 and truncated, so 455 gives 45. Other unsigned
				// Ids are only truncated, so 37.9 gives 37. In every case only the low 16 bits
				// reach the payload.
				if (Id == 3052 || Id == 4046)
				{
					changedValue = (int)(changeValue * 0.1);
					bytes[12] = (byte)(changedValue >> 8 & 0xFF);
					bytes[13] = (byte)(changedValue & 0xFF);
				}
				else
				{
					changedValue = (int)changeValue;
					bytes[12] = (byte)(changedValue >> 8 & 0xFF);
					bytes[13] = (byte)(changedValue & 0xFF);
				}
			}

			return bytes;

		}

		/// <summary>
		/// Turns the combo selection back into devices by rebuilding each device's label and
		/// comparing text, so labels must be built exactly as in the constructor. A label that
		/// matches several devices adds them all, and in ALL mode a device is added once for each
		/// listed entry it matches.
		/// </summary>
		private List<DeviceUnit> getListofDevices()
		{
			var deviceunits = new List<DeviceUnit>();
			// (0 : ALL / 1 : Select Device)
			if (cmbbx_EHSDeviceUnits.SelectedIndex == 0)
			{
				for (int i = 1; i < cmbbx_EHSDeviceUnits.Items.Count; i++)
				{
					foreach (KeyValuePair<int, DeviceUnit> item in ServiceManager.ControlLayerService.SelectedControlUnit.DeviceUnits)
					{
						var Address = item.Value.Address.ToString();
						var stringsecond = Address.Substring(Address.LastIndexOf(".") + 1, 2);
						var stringfirst = Address.Substring(Address.IndexOf(".") + 1, 2);
						Address = Address.Substring(0, 3) + ConvertToDecimal(stringfirst) + "." + ConvertToDecimal(stringsecond);
						if ((cmbbx_EHSDeviceUnits.Items[i] as ComboboxItem).Text == Address)
						{
							deviceunits.Add(item.Value);
						}
					}  
				}
			}
			else
			{
				foreach (KeyValuePair<int, DeviceUnit> item in ServiceManager.ControlLayerService.SelectedControlUnit.DeviceUnits)
				{
					var Address = item.Value.Address.ToString();
					var stringsecond = Address.Substring(Address.LastIndexOf(".") + 1, 2);
					var stringfirst = Address.Substring(Address.IndexOf(".") + 1, 2);
					Address = Address.Substring(0, 3) + ConvertToDecimal(stringfirst) + "." + ConvertToDecimal(stringsecond);
					if (cmbbx_EHSDeviceUnits.Text == Address)
					{
						deviceunits.Add(item.Value);
					}
				}
			}
			return deviceunits;
		}

		#endregion

		#region Designer
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Forms Designer generated code
		/// <summary>
		/// The path box is disabled, so the path can only be set by browsing.
		/// </summary>
		private void InitializeComponent() {
			this.txt_EHSFilePath = new System.Windows.Forms.TextBox();
			this.lbl_EHSImportDialogSelectEHSFile = new System.Windows.Forms.Label();
			this.btn_browse = new System.Windows.Forms.Button();
			this.lbl_EHSExportDialogEHSDeviceUnits = new System.Windows.Forms.Label();
			this.cmbbx_EHSDeviceUnits = new System.Windows.Forms.ComboBox();
			this.btn_Upload = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// txt_EHSFilePath
			// 
			this.txt_EHSFilePath.Enabled = false;
			this.txt_EHSFilePath.Location = new System.Drawing.Point(178, 44);
			this.txt_EHSFilePath.Name = "txt_EHSFilePath";
			this.txt_EHSFilePath.Size = new System.Drawing.Size(152, 21);
			this.txt_EHSFilePath.TabIndex = 0;
			// 
			// lbl_EHSImportDialogSelectEHSFile
			// 
			this.lbl_EHSImportDialogSelectEHSFile.AutoSize = true;
			this.lbl_EHSImportDialogSelectEHSFile.Location = new System.Drawing.Point(14, 47);
			this.lbl_EHSImportDialogSelectEHSFile.Name = "lbl_EHSImportDialogSelectEHSFile";
			this.lbl_EHSImportDialogSelectEHSFile.Size = new System.Drawing.Size(92, 12);
			this.lbl_EHSImportDialogSelectEHSFile.TabIndex = 1;
			this.lbl_EHSImportDialogSelectEHSFile.Text = "Select EHS File";
			// 
			// btn_browse
			// 
			this.btn_browse.Location = new System.Drawing.Point(335, 42);
			this.btn_browse.Name = "btn_browse";
			this.btn_browse.Size = new System.Drawing.Size(29, 20);
			this.btn_browse.TabIndex = 2;
			this.btn_browse.Text = "...";
			this.btn_browse.UseVisualStyleBackColor = true;
			this.btn_browse.Click += new System.EventHandler(this.btn_browse_Click);
			// 
			// lbl_EHSExportDialogEHSDeviceUnits
			// 
			this.lbl_EHSExportDialogEHSDeviceUnits.AutoSize = true;
			this.lbl_EHSExportDialogEHSDeviceUnits.Location = new System.Drawing.Point(14, 17);
			this.lbl_EHSExportDialogEHSDeviceUnits.Name = "lbl_EHSExportDialogEHSDeviceUnits";
			this.lbl_EHSExportDialogEHSDeviceUnits.Size = new System.Drawing.Size(103, 12);
			this.lbl_EHSExportDialogEHSDeviceUnits.TabIndex = 4;
			this.lbl_EHSExportDialogEHSDeviceUnits.Text = "EHS Device Units";
			// 
			// cmbbx_EHSDeviceUnits
			// 
			this.cmbbx_EHSDeviceUnits.FormattingEnabled = true;
			this.cmbbx_EHSDeviceUnits.Location = new System.Drawing.Point(178, 14);
			this.cmbbx_EHSDeviceUnits.Name = "cmbbx_EHSDeviceUnits";
			this.cmbbx_EHSDeviceUnits.Size = new System.Drawing.Size(185, 20);
			this.cmbbx_EHSDeviceUnits.TabIndex = 3;
			// 
			// btn_Upload
			// 
			this.btn_Upload.Enabled = false;
			this.btn_Upload.Location = new System.Drawing.Point(275, 76);
			this.btn_Upload.Name = "btn_Upload";
			this.btn_Upload.Size = new System.Drawing.Size(87, 21);
			this.btn_Upload.TabIndex = 5;
			this.btn_Upload.Text = "Upload";
			this.btn_Upload.UseVisualStyleBackColor = true;
			this.btn_Upload.Click += new System.EventHandler(this.btn_Upload_Click);
			// 
			// EHSUploadDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(391, 106);
			this.Controls.Add(this.btn_Upload);
			this.Controls.Add(this.lbl_EHSExportDialogEHSDeviceUnits);
			this.Controls.Add(this.cmbbx_EHSDeviceUnits);
			this.Controls.Add(this.btn_browse);
			this.Controls.Add(this.lbl_EHSImportDialogSelectEHSFile);
			this.Controls.Add(this.txt_EHSFilePath);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "EHSUploadDialog";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "EHSUploadDialog";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
		#endregion
	}

	#endregion


}
