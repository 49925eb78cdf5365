/*
 * Binds the editing controls of an AVS-100 BGM device page to the shared record
 * CAVS100Data.mCAVS100Data.m_Avs_100BGM, and drives the device commands that fill or send that
 * record. SaveToData copies control values into the record and LoadFromData copies them back,
 * matching each port control to its array slot by the number after the underscore in its name.
 * Device-facing buttons send a command once, then start a DispatcherTimer that resends it on later
 * ticks before stopping itself, while setProgress shows a progress panel. Preset files are written
 * with FileIOUtility and read back through a BinaryFormatter whose binder limits which types may
 * be created.
 */
using CommLibrary;
using CSFileIO;
using MaterialDesignThemes.Wpf;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using VAS3000.Adapter;
using VAS3000.Controls;
using VAS3000.Language;

namespace VAS3000.PagesLevelII
{
	public partial class AVS_100_BGM_page : Page
	{
		/// <summary>
		/// Sent together with DeviceID in every device command this page issues.
		/// </summary>
		internal int AppID = 0;
		/// <summary>
		/// Also shown in the title as two hex digits, so an ID of 26 appears as "1a".
		/// </summary>
		internal int DeviceID;

		/// <summary>
		/// Assigned by Button_MSG and kept afterwards; refreshMSGTimerGrid forwards updates to it
		/// only when it is not null.
		/// </summary>
		public AVS_100_MsgTimerSetting AVS_100_MsgTimerSetting;
		/// <summary>
		/// Assigned by Button_RFL; refreshRFLGrid skips the refresh while it is null.
		/// </summary>
		public AVS_100_BGM_RFL AVS_100_BGM_RFL;

		/// <summary>
		/// Assigned by Button_Zone; refreshZonePage asks it to redraw only when it is not null.
		/// </summary>
		public SubZoneSettingWindow SubZoneSetting;

		/// <summary>
		/// Filled in InitData with the port controls found by name; a control absent from the XAML
		/// is left out, so each list can hold fewer than six entries.
		/// </summary>
		List<PortControl> InputControlList = new List<PortControl>();
		List<PortControl> OutputControlList = new List<PortControl>();

		/// <summary>
		/// Hides the progress panel two seconds after setProgress reports a finished operation.
		/// </summary>
		DispatcherTimer progressTimer = new DispatcherTimer();

		/// <summary>
		/// Holds the items "1" to "128"; the stored priority is the selected index, one less than
		/// the shown number.
		/// </summary>
		List<string> SystemPriorityList = new List<string>();

		//Post dispatcher TimeOut
		public DispatcherTimer Configure_Recall;
		public DispatcherTimer Configure_Save;
		public DispatcherTimer Configure_Default;
		

		/// <summary>
		/// Retry timers for the message-timer, file-list and RFL requests, each paired with a tick
		/// handler below that resends its command.
		/// </summary>
		public DispatcherTimer Timer_Recall;
		public DispatcherTimer BGMList_Recall;
		public DispatcherTimer RFL_Recall;
		public DispatcherTimer RFL_SD;
		

		/// <summary>
		/// InitData looks controls up with FindName, so it must follow InitializeComponent, before
		/// which those elements do not exist.
		/// </summary>
		public AVS_100_BGM_page()
		{
			InitializeComponent();

			InitData();
		}

		#region InitData
		private void InitData()
		{
			if (progressTimer == null)
				progressTimer = new DispatcherTimer();
			// Each timer only gets its interval and tick handler here; none is started in
			// InitData.
			progressTimer.Interval = new TimeSpan(0, 0, 2);
			progressTimer.Tick += new EventHandler(progressTimer_Tick);


			//Initialize post dispatcher TimeOut

			if (Configure_Recall == null)
				Configure_Recall = new DispatcherTimer();
			Configure_Recall.Interval = new TimeSpan(0, 0, 5);
			Configure_Recall.Tick += new EventHandler(Config_recallTimer_Tick);


			if (Configure_Save == null)
				Configure_Save = new DispatcherTimer();
			Configure_Save.Interval = new TimeSpan(0, 0, 3);
			Configure_Save.Tick += new EventHandler(Config_saveTimer_Tick);


			if (Configure_Default == null)
				Configure_Default = new DispatcherTimer();
			Configure_Default.Interval = new TimeSpan(0, 0, 3);
			Configure_Default.Tick += new EventHandler(Config_defaultTimer_Tick);


			if (Timer_Recall == null)
				Timer_Recall = new DispatcherTimer();
			Timer_Recall.Interval = new TimeSpan(0, 0, 6);
			Timer_Recall.Tick += new EventHandler(MSG_recallTimer_Tick);


			if (BGMList_Recall == null)
				BGMList_Recall = new DispatcherTimer();
			BGMList_Recall.Interval = new TimeSpan(0, 0, 6);
			BGMList_Recall.Tick += new EventHandler(BGM_recallTimer_Tick);


			if (RFL_Recall == null)
				RFL_Recall = new DispatcherTimer();
			RFL_Recall.Interval = new TimeSpan(0, 0, 2);
			RFL_Recall.Tick += new EventHandler(RFL_recallTimer_Tick);

			if (RFL_SD == null)
				RFL_SD = new DispatcherTimer();
			RFL_SD.Interval = new TimeSpan(0, 0, 2);
			RFL_SD.Tick += new EventHandler(RFL_SDTimer_Tick);



			// Entries 0 to 23 read "Zone Select 1" to "Zone Select 24" and entry 24 reads "No Zone
			// select"; the same list object is handed to every input control.
			List<string> zs = new List<string>();
			for (int i = 1; i < 25; i++)
				zs.Add(string.Format("Zone Select {0}", i));
			zs.Add("No Zone select");

			for (int j = 0; j < 6; j++)
			{
				string ctrlName = "ControlInput_" + j;
				// Input controls are named with a trailing 0 to 5, and the index parsing in
				// LoadFromData, SaveToData and updateSubzoneZoneSelect depends on that form.
				PortControl p = (PortControl)FindName(ctrlName);
				if (p != null)
				{
					p.portname = CDefine.DefaultCHIName[j];
					p.ComboBox1List = new List<string>(CDefine.FunctionArray_BGM);
					p.ComboBox1SelectedIndex = 0;
					p.ComboBox3List = zs;
					// The zone box starts disabled; ControlInput_ComboBoxChangedEvent enables it
					// once a function other than index 0 or 10 is chosen.
					p.ComboBox3SelectedIndex = CDefine.Max_ZoneSel;
					p.ComboBox3.IsEnabled = false;
					p.ComboBoxChangedEvent += ControlInput_ComboBoxChangedEvent;

					InputControlList.Add(p);
				}
			}


			for (int i = 0; i < 6; i++)
			{
				string ctrlName = "ControlOutput_" + i;
				PortControl p = (PortControl)FindName(ctrlName);
				if (p != null)
				{
					p.portname = CDefine.DefaultCHOName[i];
					p.ComboBox1List = new List<string>(CDefine.OutputFunctionArray_BGM);
					p.ComboBox1SelectedIndex = 0;
					OutputControlList.Add(p);
				}
			}

			for (int i = 0; i < 128; i++)
			{
				SystemPriorityList.Add((i + 1).ToString());
			}
			SystemPriority.ItemsSource = SystemPriorityList;
			SystemPriority.SelectedIndex = 0;

			// Index and text coincide here, so storing SelectedIndex stores the digit the user
			// sees.
			REC_Start.ItemsSource = new string[] { "0", "1" };
			REC_Stop.ItemsSource = new string[] { "0", "1" };
			REC_Start.SelectedIndex = 0;
			REC_Stop.SelectedIndex = 0;

		}
		#endregion

		#region Config/save gui binding
		/// <summary>
		/// Fills every control from the shared record, reversing SaveToData field by field.
		/// </summary>
		public void LoadFromData()
		{
			foreach (var p in InputControlList)
			{
				string ctrlName = p.Name;
				// "ControlInput_3" splits into "ControlInput" and "3", so that control maps to
				// ControlInputDatas[3]; a name without a number after the underscore makes
				// int.Parse throw.
				int idx = int.Parse(ctrlName.Split('_')[1]);
				setInputControlData(idx, p);
			}

			foreach (var p in OutputControlList)
			{
				string ctrlName = p.Name;
				int idx = int.Parse(ctrlName.Split('_')[1]);
				setOutputControlData(idx, p);
			}
			DeviceName.Text = UtilCover.bytesToString(CAVS100Data.mCAVS100Data.m_Avs_100BGM.m_DeviceName, 32).Trim();

			setRecFile();
			setSystemSubPriority();
			setRECSTART();
			setRECSTOP();

			setRECMode();
		}

		/// <summary>
		/// Both the device save and the file save send the shared record, not the controls, so this
		/// copy has to run first.
		/// </summary>
		private void SaveToData()
		{

			//zone select
			foreach (var p in InputControlList)
			{
				string ctrlName = p.Name;
				int idx = int.Parse(ctrlName.Split('_')[1]);
				getInputControlData(idx, p);
			}


			foreach (var p in OutputControlList)
			{
				string ctrlName = p.Name;
				int idx = int.Parse(ctrlName.Split('_')[1]);
				getOutputControlData(idx, p);
			}

			getDeviceNameData();
			getRecFileData();

			getSystemSubPriority();
			getRECSTART();
			getRECSTOP();

			getRECMode();
		}

		/// <summary>
		/// The port name is padded with NUL characters to 16 before encoding with Encoding.Default,
		/// so a 5-character ASCII name yields 16 bytes.
		/// </summary>
		private void getInputControlData(int index, PortControl control)
		{
			CAVS100Data.mCAVS100Data.m_Avs_100BGM.ControlInputDatas[index].Function = (byte)control.ComboBox1SelectedIndex;
			CAVS100Data.mCAVS100Data.m_Avs_100BGM.ControlInputDatas[index].ZoneSelect = (byte)(control.ComboBox3SelectedIndex);
			CAVS100Data.mCAVS100Data.m_Avs_100BGM.ControlInputDatas[index].Name = System.Text.Encoding.Default.GetBytes(control.portname.PadRight(16, '\0'));
		}
		/// <summary>
		/// Mirrors getInputControlData: the stored bytes become combo selections and the port name
		/// text.
		/// </summary>
		private void setInputControlData(int index, PortControl control)
		{
			//function type

			control.ComboBox1SelectedIndex = CAVS100Data.mCAVS100Data.m_Avs_100BGM.ControlInputDatas[index].Function;
			control.ComboBox3SelectedIndex = CAVS100Data.mCAVS100Data.m_Avs_100BGM.ControlInputDatas[index].ZoneSelect;
			control.portname = CAVS100Data.mCAVS100Data.m_Avs_100BGM.ControlInputDatas[index].getStrName();
		}

		private void getOutputControlData(int index, PortControl control)
		{
			CAVS100Data.mCAVS100Data.m_Avs_100BGM.ControlOutputDatas[index].Function = (byte)control.ComboBox1SelectedIndex;
			CAVS100Data.mCAVS100Data.m_Avs_100BGM.ControlOutputDatas[index].Name = System.Text.Encoding.Default.GetBytes(control.portname.PadRight(16, '\0'));
		}

		private void setOutputControlData(int index, PortControl control)
		{
			control.ComboBox1SelectedIndex = CAVS100Data.mCAVS100Data.m_Avs_100BGM.ControlOutputDatas[index].Function;
			control.portname = CAVS100Data.mCAVS100Data.m_Avs_100BGM.ControlOutputDatas[index].getStrName();
		}

		private void getDeviceNameData()
		{
			// Spaces are trimmed before padding, so "  Hall " is stored as "Hall" followed by
			// twelve NULs, 16 bytes for ASCII text.
			CAVS100Data.mCAVS100Data.m_Avs_100BGM.m_DeviceName = System.Text.Encoding.Default.GetBytes(DeviceName.Text.Trim().PadRight(16, '\0'));
		}

		private void setDeviceName()
		{
			DeviceName.Text = CAVS100Data.mCAVS100Data.m_Avs_100BGM.nameOfDevice();
		}

		private void getRecFileData()
		{
			CAVS100Data.mCAVS100Data.m_Avs_100BGM.RecFileName = System.Text.Encoding.Default.GetBytes(REC_File_Name.Text.Trim().PadRight(16, '\0'));
		}

		private void setRecFile()
		{
			// Decodes the 16-byte file-name field back into the text box.
			REC_File_Name.Text = UtilCover.bytesToString(CAVS100Data.mCAVS100Data.m_Avs_100BGM.RecFileName, 16);
		}

		private void getSystemSubPriority()
		{
			// Stores the index, not the shown number: picking "1" stores 0 and "128" stores 127.
			CAVS100Data.mCAVS100Data.m_Avs_100BGM.SystemPriority = (byte)SystemPriority.SelectedIndex;
		}

		private void setSystemSubPriority()
		{
			SystemPriority.SelectedIndex = CAVS100Data.mCAVS100Data.m_Avs_100BGM.SystemPriority;
		}

		private void getRECSTART()
		{
			CAVS100Data.mCAVS100Data.m_Avs_100BGM.RecStart = (byte)REC_Start.SelectedIndex;
		}

		private void setRECSTART()
		{
			REC_Start.SelectedIndex = CAVS100Data.mCAVS100Data.m_Avs_100BGM.RecStart;
		}

		private void getRECSTOP()
		{
			CAVS100Data.mCAVS100Data.m_Avs_100BGM.RecStop = (byte)REC_Stop.SelectedIndex;
		}

		private void setRECSTOP()
		{
			REC_Stop.SelectedIndex = CAVS100Data.mCAVS100Data.m_Avs_100BGM.RecStop;
		}

		private void getRECMode()
		{
			// IsChecked is a nullable bool, so an indeterminate state is stored as 0, like
			// unchecked.
			CAVS100Data.mCAVS100Data.m_Avs_100BGM.RecMode = (byte)(REC_ModeCheck.IsChecked == true ? 1 : 0);
		}

		private void setRECMode()
		{
			// Any stored value other than 1 shows as unchecked.
			REC_ModeCheck.IsChecked = (CAVS100Data.mCAVS100Data.m_Avs_100BGM.RecMode == 1) ? true : false;
		}


		/// <summary>
		/// Replaces the zone list with the sub-zone names from nameofSubZones(true), then selects
		/// the stored zone, or index CDefine.Max_ZoneSel when the record holds
		/// CDefine.NoZoneSelect.
		/// </summary>
		private void setControlInputZoneSelect_WithData(int index, PortControl portControl)
		{
			List<string> cbox = CAVS100Data.mCAVS100Data.nameofSubZones(true);

			portControl.ComboBox3List = cbox;

			if (CAVS100Data.mCAVS100Data.m_Avs_100BGM.ControlInputDatas[index].ZoneSelect != CDefine.NoZoneSelect)
				portControl.ComboBox3SelectedIndex = CAVS100Data.mCAVS100Data.m_Avs_100BGM.ControlInputDatas[index].ZoneSelect;
			else
				portControl.ComboBox3SelectedIndex = CDefine.Max_ZoneSel;
		}
		#endregion

		#region Textbox input check

		/// <summary>
		/// Rejects a typed chunk that fails InputCheck before it reaches the box; the focus
		/// handlers below recheck the whole text.
		/// </summary>
		private void PortName_PreviewTextInput(object sender, TextCompositionEventArgs e)
		{
			CDefine cd = new CDefine();
			if (!cd.InputCheck(e.Text))
				e.Handled = true;
		}
		private void PortName_GotFocus(object sender, RoutedEventArgs e)
		{
			// On entering, text that fails InputCheck is cleared and a message is shown; on
			// leaving, such text is cleared without a message.
			TextBox textBox = (TextBox)sender;
			CDefine cd = new CDefine();
			string str = textBox.Text;
			if (!cd.InputCheck(str))
			{
				textBox.Text = "";
				MessageBox.Show(LocalizationXamlManager.GetString("MSGBOX_IVC"));
			}
		}

		private void PortName_LostFocus(object sender, RoutedEventArgs e)
		{
			TextBox textBox = (TextBox)sender;
			CDefine cd = new CDefine();
			string str = textBox.Text;
			if (!cd.InputCheck(str))
				textBox.Text = "";
		}
		#endregion

		#region Timer
		/// <summary>
		/// Stops on its first tick, so the panel hides once, two seconds after Start.
		/// </summary>
		private void progressTimer_Tick(object sender, EventArgs e)
		{
			hideProgress();
			progressTimer.Stop();
		}

		/// <summary>
		/// Every retry handler follows one pattern: its count climbs from 0 to 4 while resending,
		/// then the fifth tick resets it and stops the timer. With this 5-second interval, resends
		/// go out at 5, 10, 15 and 20 s, and the timer stops at 25 s after Start.
		/// </summary>
		private int timer_Configure_Recall_count = 0;
		private void Config_recallTimer_Tick(object sender, EventArgs e)
		{
			if (timer_Configure_Recall_count < 4)
			{
				timer_Configure_Recall_count++;
				CAVS100Data.mCAVS100Data.sendCMD_recallVAS3606(AppID, DeviceID);
			}
			else
			{
				timer_Configure_Recall_count = 0;
				Configure_Recall.Stop();
			}
		}

		/// <summary>
		/// Resends the whole record as SaveToData last left it, every 3 seconds.
		/// </summary>
		private int timer_Configure_Save_count = 0;
		private void Config_saveTimer_Tick(object sender, EventArgs e)
		{

			if (timer_Configure_Save_count < 4)
			{
				timer_Configure_Save_count++;
				CAVS100Data.mCAVS100Data.send_AVS_100_BGMData(AppID, DeviceID, 0);
			}
			else
			{
				timer_Configure_Save_count = 0;
				Configure_Save.Stop();
			}
		}

		private int timer_Configure_Default_count = 0;
		private void Config_defaultTimer_Tick(object sender, EventArgs e)
		{
			if (timer_Configure_Default_count < 4)
			{
				timer_Configure_Default_count++;
				CAVS100Data.mCAVS100Data.sendCMD_DefaultSet3606_series(AppID, DeviceID);
			}
			else
			{
				timer_Configure_Default_count = 0;
				Configure_Default.Stop();
			}
		}

		/// <summary>
		/// Repeats the message-timer request on a 6-second period, the same as the file-list retry
		/// below.
		/// </summary>
		private int timer_Timer_Recall_count = 0;
		private void MSG_recallTimer_Tick(object sender, EventArgs e)
		{
			if (timer_Timer_Recall_count < 4)
			{
				timer_Timer_Recall_count++;
				CAVS100Data.mCAVS100Data.sendCMD_recal3606MSTimerSet(AppID, DeviceID);
			}
			else
			{
				timer_Timer_Recall_count = 0;
				Timer_Recall.Stop();
			}
		}


		private int timer_BGMList_Recall_count = 0;
		private void BGM_recallTimer_Tick(object sender, EventArgs e)
		{
			if (timer_BGMList_Recall_count < 4)
			{
				timer_BGMList_Recall_count++;
				CAVS100Data.mCAVS100Data.sendCMD_recalBGMFileList_page(AppID, DeviceID, 1);
			}
			else
			{
				timer_BGMList_Recall_count = 0;
				BGMList_Recall.Stop();
			}
		}

		//AVS-100-BGM
		private int timer_RFL_Recall_count = 0;
		/// <summary>
		/// Repeats the RFL recall every 2 seconds.
		/// </summary>
		private void RFL_recallTimer_Tick(object sender, EventArgs e)
		{
			if (timer_RFL_Recall_count < 4)
			{
				timer_RFL_Recall_count++;
				CAVS100Data.mCAVS100Data.sendCMD_recall100RFL(AppID, DeviceID);
			}
			else
			{
				timer_RFL_Recall_count = 0;
				RFL_Recall.Stop();
			}
		}


		private int timer_RFL_SD_count = 0;
		private void RFL_SDTimer_Tick(object sender, EventArgs e)
		{
			if (timer_RFL_SD_count < 4)
			{
				timer_RFL_SD_count++;
				CAVS100Data.mCAVS100Data.sendCMD_RFLSD(AppID, DeviceID);
			}
			else
			{
				timer_RFL_SD_count = 0;
				RFL_SD.Stop();
			}
		}

		#endregion

		private void hideProgress()
		{
			// Visibility must be set on the UI thread, so the change is queued through the
			// dispatcher.
			Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
			{
				progresses.Visibility = Visibility.Hidden;
			}));
		}

		/// <summary>
		/// Callable from a background task, as reload does; all UI work is queued at Send priority
		/// so it runs ahead of normal work. A true isFinished shows the finished message and starts
		/// the two-second hide, false shows the in-progress message, and null only refreshes the
		/// title fields.
		/// </summary>
		public void setProgress(bool isSaveMode, bool? isFinished)
		{
			Dispatcher.BeginInvoke(DispatcherPriority.Send, new ThreadStart(() =>
			{
				DeviceName.Text = UtilCover.bytesToString(CAVS100Data.mCAVS100Data.m_Avs_100BGM.m_DeviceName, 32).Trim();

				// A device ID of 10 appears here as "0a".
				Title.Text = " Device Name :" + DeviceName.Text + "  Device ID :" + DeviceID.ToString("x2");
				Title_Name.Text = DeviceName.Text;
				Title_ID.Text = DeviceID.ToString("x2");

				if (isFinished == true)
				{
					System.Diagnostics.Debug.WriteLine("Finish WarningMSG");

					progresses.Visibility = Visibility.Visible;
					finished.Visibility = Visibility.Visible;
					progressing.Visibility = Visibility.Collapsed;
					WarningMSG.Text = isSaveMode ? LocalizationXamlManager.GetString("Page_SE") : LocalizationXamlManager.GetString("Page_LE");

					//Hide progress bar after 2 sec, use timer
					progressTimer.Start();
				}
				else if (isFinished == false)
				{
					System.Diagnostics.Debug.WriteLine("Show WarningMSG");

					progresses.Visibility = Visibility.Visible;
					progressing.Visibility = Visibility.Visible;
					finished.Visibility = Visibility.Collapsed;
					WarningMSG.Text = isSaveMode ? LocalizationXamlManager.GetString("Page_save") : LocalizationXamlManager.GetString("Page_load");
				}

				refreshZones();
			}));

		}

		public void refreshZones()
		{
		}


		#region BlueGround buttons
		/// <summary>
		/// Copies the controls into the shared record, then writes that record to the file the user
		/// picks.
		/// </summary>
		private void SaveBtn_Click(object sender, RoutedEventArgs e)
		{
			// Save a file.
			SaveToData();

			SaveFileDialog dialog = new SaveFileDialog();
		    string current_path = AppDomain.CurrentDomain.BaseDirectory;
            dialog.InitialDirectory = current_path;
			dialog.Filter = IOAVS_100BGM.fileFilter;
			dialog.DefaultExt = IOAVS_100BGM.fileExeName;
			dialog.RestoreDirectory = true;
			if (dialog.ShowDialog() == true)
			{
				string strSavePath = dialog.FileName;
				CAVS100Data.mCAVS100Data.putDevNameTo100BGM();
				FileIOUtility.WriteToBinaryFile<IOAVS_100BGM>(strSavePath, CAVS100Data.mCAVS100Data.m_Avs_100BGM, false);
				MessageBox.Show(LocalizationXamlManager.GetString("MSGBOX_STS"));
			}
		}

		/// <summary>
		/// Cancelling the dialog still runs LoadFromData, which redraws the controls from the
		/// unchanged record; a failed read returns before that.
		/// </summary>
		private void LoadBtn_Click(object sender, RoutedEventArgs e)
		{
			// Load a file.
			OpenFileDialog dialog = new OpenFileDialog();
            string current_path = AppDomain.CurrentDomain.BaseDirectory;
            dialog.InitialDirectory = current_path;
			dialog.Filter = IOAVS_100BGM.fileFilter;
			dialog.DefaultExt = IOAVS_100BGM.fileExeName;
			dialog.RestoreDirectory = true;
			if (dialog.ShowDialog() == true)
			{
				string fileName = dialog.FileName;

				// dev is null when the file cannot be read or holds a disallowed type; then nothing
				// changes.
				IOAVS_100BGM dev = ReadFromBinary(fileName);
				if (dev == null)
					return;
				CAVS100Data.mCAVS100Data.m_Avs_100BGM.copy(dev);
				CAVS100Data.mCAVS100Data.getDevNameFrom100BGM();
			}
			LoadFromData();
		}

		//parsing file
		public IOAVS_100BGM ReadFromBinary(string filePath = null)
		{
			// A null or missing path makes File.Exists return false, so the method returns null
			// without throwing.
			if (File.Exists(filePath))
			{
				// Any failure, including a type refused by PresetTypeBinder, is swallowed and
				// reported as null.
				try
				{
					// FileShare.None keeps other openers out while the file is read.
					using (Stream s = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.None))
					{
						IFormatter fm = new BinaryFormatter();
						fm.Binder = new PresetTypeBinder();
						// If the root object is some other allowed type, the cast throws
						// InvalidCastException, which the catch below turns into null.
						return (IOAVS_100BGM)fm.Deserialize(s);
					}
				}
				catch (Exception)
				{
				}
			}
			return null;
		}

		// Only lets preset files resolve to types of this application and to plain value and collection types of the core library
		private sealed class PresetTypeBinder : SerializationBinder
		{
			/// <summary>
			/// Resolves the name without throwing, then rejects unknown or refused types with
			/// SerializationException, which aborts Deserialize.
			/// </summary>
			public override Type BindToType(string assemblyName, string typeName)
			{
				Type type = Type.GetType(typeName + ", " + assemblyName, false);
				if (type == null || !IsAllowed(type))
					throw new SerializationException("Type not allowed in preset file: " + typeName);
				return type;
			}

			/// <summary>
			/// Arrays are judged by their element type, so byte[] passes because byte is primitive.
			/// Types from this application's assembly pass, core library types must pass
			/// IsAllowedCoreType, and types from any other assembly are refused. Generic arguments
			/// are checked recursively, so a List of string passes while a List of a type from
			/// another assembly fails.
			/// </summary>
			private static bool IsAllowed(Type type)
			{
				if (type.HasElementType)
					return IsAllowed(type.GetElementType());
				if (type.Assembly != typeof(IOAVS_100BGM).Assembly)
				{
					if (type.Assembly != typeof(object).Assembly || !IsAllowedCoreType(type))
						return false;
				}
				if (type.IsGenericType)
				{
					foreach (Type arg in type.GetGenericArguments())
					{
						if (!IsAllowed(arg))
							return false;
					}
				}
				return true;
			}

			private static bool IsAllowedCoreType(Type type)
			{
				// Delegate types are refused before any other test can accept them.
				if (typeof(Delegate).IsAssignableFrom(type))
					return false;
				if (type.IsPrimitive || type.IsEnum)
					return true;
				if (type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime)
					|| type == typeof(TimeSpan) || type == typeof(Guid))
					return true;
				// Nullable of int is accepted here, and its argument is then checked by the
				// generic loop in IsAllowed.
				if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>))
					return true;
				// Whole collection namespaces are accepted; the element types of generic
				// collections still go through the argument check in IsAllowed.
				return type.Namespace == "System.Collections.Generic" || type.Namespace == "System.Collections";
			}
		}
		#endregion



		#region configure content
		/// <summary>
		/// Sends the record immediately, then starts the retry timer, whose first resend comes
		/// three seconds later.
		/// </summary>
		private void SAVE_Button_Click(object sender, RoutedEventArgs e)
		{
			SaveToData();
			setProgress(true, false);
			CAVS100Data.mCAVS100Data.send_AVS_100_BGMData(AppID, DeviceID, 0);

			Configure_Save.Start();

		}
		/// <summary>
		/// Same send-then-retry pattern as SAVE, using the 5-second recall timer.
		/// </summary>
		private void LOAD_Button_Click(object sender, RoutedEventArgs e)
		{
			setProgress(false, false);
			CAVS100Data.mCAVS100Data.sendCMD_recallVAS3606(AppID, DeviceID);  //100BGM don't have cmd4300, only have 3606

			Configure_Recall.Start();
		}


		/// <summary>
		/// Same pattern again, with the 3-second default-set timer.
		/// </summary>
		private void Btn_defualtSet_Click(object sender, RoutedEventArgs e)
		{
			setProgress(false, false);
			CAVS100Data.mCAVS100Data.sendCMD_DefaultSet3606_series(AppID, DeviceID);    //100BGM don't have cmd4300, only have 3606

			Configure_Default.Start();
		}


		#endregion

		#region Triggered at initialize

		private void Page_Loaded(object sender, RoutedEventArgs e)
		{
			reload();
		}

		/// <summary>
		/// The zone-preset request follows the recall by one second; the sleep runs on the worker
		/// task, so the UI thread is not blocked.
		/// </summary>
		public void reload()
		{
			if (DeviceID != 0)
			{
				//note: deviceid == 0 means this page is an inner object of other page. it doesn't need any data fetch
				Task.Factory.StartNew(() =>
				{
					setProgress(false, false);
					CAVS100Data.mCAVS100Data.sendCMD_recallVAS3606(AppID, DeviceID); //100BGM don't have cmd4300, only have 3606

					Configure_Recall.Start();

					Thread.Sleep(1000);
					CAVS100Data.mCAVS100Data.sendCMD_recall3606ZonePreset(AppID, DeviceID); //actually, it is the information about zone setting...

				});
			}
		}

		public void refreshMSGTimerGrid()
		{
			if (this.AVS_100_MsgTimerSetting != null)
				this.AVS_100_MsgTimerSetting.refreshDataGrid();
		}

		public void refreshRFLGrid()
		{
			if (this.AVS_100_BGM_RFL != null)
				this.AVS_100_BGM_RFL.refresh();
		}

		/// <summary>
		/// Queued to the UI thread, so it can be called from other threads.
		/// </summary>
		public void refreshZonePage()
		{
			this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
			{
				updateSubzoneZoneSelect();

				//also refresh the subzone page if exist.
				if (SubZoneSetting != null)
					SubZoneSetting.updateSubZoneGUI();
			}));

		}

		/// <summary>
		/// Rebuilds each input's zone list from the current sub-zone names and reselects its stored
		/// zone.
		/// </summary>
		public void updateSubzoneZoneSelect()
		{
			foreach (var p in InputControlList)
			{
				string ctrlName = p.Name;
				int idx = int.Parse(ctrlName.Split('_')[1]);
				setControlInputZoneSelect_WithData(idx, p);
			}
		}

		#endregion




		/// <summary>
		/// The requests run on a worker task, with the file-list request one second after the timer
		/// request, while ShowDialog holds this handler until the dialog closes.
		/// </summary>
		private void Button_MSG(object sender, RoutedEventArgs e)
		{

			AVS_100_MsgTimerSetting = new AVS_100_MsgTimerSetting();
			AVS_100_MsgTimerSetting._parentWin = this;
			AVS_100_MsgTimerSetting.appID = AppID;
			AVS_100_MsgTimerSetting.DeviceID = DeviceID;
			AVS_100_MsgTimerSetting.DeviceName = DeviceName.Text;
			AVS_100_MsgTimerSetting.disallbtn();

			Task.Factory.StartNew(() =>
			{
				CAVS100Data.mCAVS100Data.sendCMD_recal3606MSTimerSet(AppID, DeviceID);
				Timer_Recall.Start();

				Thread.Sleep(1000);

				CAVS100Data.mCAVS100Data.sendCMD_recalBGMFileList_page(AppID, DeviceID, 1);
				BGMList_Recall.Start();
			});

			AVS_100_MsgTimerSetting.ShowDialog();
		}


		/// <summary>
		/// The RFL list is requested once before the dialog opens; the RFLSD command and its
		/// 2-second retry are sent only when the dialog returns true.
		/// </summary>
		private void Button_RFL(object sender, RoutedEventArgs e)
		{

			AVS_100_BGM_RFL = new AVS_100_BGM_RFL();
			AVS_100_BGM_RFL.appID = AppID;
			AVS_100_BGM_RFL.DeviceID = DeviceID;

			CAVS100Data.mCAVS100Data.sendCMD_recall100RFL(AppID, DeviceID);

			if (AVS_100_BGM_RFL.ShowDialog() == true)
			{
				CAVS100Data.mCAVS100Data.sendCMD_RFLSD(AppID, DeviceID);
				RFL_SD.Start();
			}
		}



		/// <summary>
		/// The zone preset is sent to the device only when the dialog returns true.
		/// </summary>
		private void Button_Zone(object sender, RoutedEventArgs e)
		{
			SubZoneSetting = new SubZoneSettingWindow();
			SubZoneSetting._parentWin2 = this;
			SubZoneSetting.DeviceID = DeviceID;
			SubZoneSetting.DeviceName = DeviceName.Text;
			SubZoneSetting.AppID = AppID;
			if (SubZoneSetting.ShowDialog() == true)
			{
				System.Diagnostics.Debug.WriteLine("begin send cmd to load to 3606 zone preset ...");
				CAVS100Data.mCAVS100Data.sendCMD_LoadtoVas3606_ZonePreset(AppID, DeviceID, 0);
			}
		}

		/// <summary>
		/// Function indexes 0 and 10 force the zone box to CDefine.Max_ZoneSel and lock it; any
		/// other index unlocks it without changing the selection. The test reads the sender's box
		/// rather than selectIndex.
		/// </summary>
		private void ControlInput_ComboBoxChangedEvent(PortControl sender, int selectIndex, int tag)
		{
			PortControl s = sender;
			if (s.ComboBox1.SelectedIndex == 0 || s.ComboBox1.SelectedIndex == 10)
			{
				s.ComboBox3.SelectedIndex = CDefine.Max_ZoneSel;
				s.ComboBox3.IsEnabled = false;
			}
			else
			{
				s.ComboBox3.IsEnabled = true;
			}
		}

		private void Button_Click(object sender, RoutedEventArgs e)
		{

		}

		private void Button_Click_1(object sender, RoutedEventArgs e)
		{

		}

		private void Button_Click_2(object sender, RoutedEventArgs e)
		{

		}
	}

}
