/*
 * An options dialog where the user picks a date format, a depth unit and a time zone. Load fills
 * the three drop-down lists and preselects the values read from the CatRegistry singleton. Each
 * SelectedIndexChanged handler writes a new choice to the registry only when it differs from the
 * stored one, so changes take effect at once and closing never reverts them. The display callback
 * runs only after SetDisplayEvent has set bChange. Each event handler logs exceptions to
 * ExceptionLog and swallows them.
 */
using CatCommon.CatRegistry;
using CatCommon.CommonData;
using CatCommon.ExceptionLog;
using CatCommon.LanguageData;
using CatDataCollector.CatDataEvent;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CatDataCollector.OptionsForm
{
	/// <summary>
	/// オプション表示フォームクラス
	/// </summary>
	public class OptionsForm : Form
	{
		/// <summary>
		/// コンテナ
		/// </summary>
		private IContainer components;
		/// <summary>
		/// 深さ単位コンボボックス
		/// </summary>
		private ComboBox ComboBoxDepthUnit;
		/// <summary>
		/// 日付フォーマットコンボボックス
		/// </summary>
		private ComboBox ComboBoxDateFormat;
		/// <summary>
		/// タイムゾーンラベル
		/// </summary>
		private Label LabelTimeZone;
		/// <summary>
		/// タイムゾーンコンボボックス
		/// </summary>
		private ComboBox ComboBoxTimeZone;
		/// <summary>
		/// キャンセルボタン
		/// </summary>
		private Button ButtonCancel;
		/// <summary>
		/// ツールチップ
		/// </summary>
		private ToolTip ToolTip;
		/// <summary>
		/// 深さ単位グループボックス
		/// </summary>
		private GroupBox GroupBoxDepthUnit;
		/// <summary>
		/// 日付フォーマットグループボックス
		/// </summary>
		private GroupBox GroupBoxDateFormat;
		/// <summary>
		/// 時刻の設定グループボックス
		/// </summary>
		private GroupBox GroupBoxTimeAndDate;
		/// <summary>
		/// タイムゾーン夏時間ラベル
		/// </summary>
		private Label LabelTimeZoneSummerTimeNotAvailable;
		/// <summary>
		/// 表示変更イベント
		/// </summary>
		private bool bChange;
		/// <summary>
		/// 表示変更イベントデリゲート
		/// </summary>
		private CatDataEvent.CatDataEvent.DisplayEventHandler DisplayEvent;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public OptionsForm()
		{
			// bChange stays false until SetDisplayEvent runs, and every handler checks it before
			// invoking DisplayEvent, which is unassigned until then.
			try {
				bChange = false;
				InitializeComponent();
			} catch (Exception ex) {
				// If InitializeComponent throws, the error is only logged and the form may be left
				// partly built.
				ExceptionLog.Instance.Write("CatDataCollector.OptionsForm.OptionsForm", ex);
			}
		}

		/// <summary>
		/// 破棄処理
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			// components owns the ToolTip, so it is disposed only on an explicit Dispose, not
			// during finalization.
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}

			// The base class disposes the child controls added in InitializeComponent.
			base.Dispose(disposing);
		}

		/// <summary>
		/// コンポーネント初期化処理
		/// </summary>
		private void InitializeComponent()
		{
			components = new Container();
			ComboBoxDepthUnit = new ComboBox();
			ComboBoxDateFormat = new ComboBox();
			LabelTimeZone = new Label();
			ComboBoxTimeZone = new ComboBox();
			ButtonCancel = new Button();
			ToolTip = new ToolTip(components);
			GroupBoxDepthUnit = new GroupBox();
			GroupBoxDateFormat = new GroupBox();
			GroupBoxTimeAndDate = new GroupBox();
			LabelTimeZoneSummerTimeNotAvailable = new Label();
			GroupBoxDepthUnit.SuspendLayout();
			GroupBoxDateFormat.SuspendLayout();
			GroupBoxTimeAndDate.SuspendLayout();
			SuspendLayout();

			// コンボボックス(深さ単位)
			ComboBoxDepthUnit.DropDownStyle = ComboBoxStyle.DropDownList;
			ComboBoxDepthUnit.FormattingEnabled = true;
			ComboBoxDepthUnit.Location = new Point(16, 24);
			ComboBoxDepthUnit.Name = "ComboBoxDepthUnit";
			ComboBoxDepthUnit.Size = new Size(173, 21);
			ComboBoxDepthUnit.TabIndex = 30;
			ComboBoxDepthUnit.SelectedIndexChanged += new EventHandler(ComboBoxDepthUnit_SelectedIndexChanged);

			// コンボボックス(日付フォーマット)
			ComboBoxDateFormat.DropDownStyle = ComboBoxStyle.DropDownList;
			ComboBoxDateFormat.FormattingEnabled = true;
			ComboBoxDateFormat.Location = new Point(16, 26);
			ComboBoxDateFormat.Name = "ComboBoxDateFormat";
			ComboBoxDateFormat.Size = new Size(131, 21);
			ComboBoxDateFormat.TabIndex = 28;
			ComboBoxDateFormat.SelectedIndexChanged += new EventHandler(ComboBoxDateFormat_SelectedIndexChanged);

			// ラベル(タイムゾーン)
			LabelTimeZone.AutoSize = true;
			LabelTimeZone.Font = new Font("Tahoma", 9, FontStyle.Regular, GraphicsUnit.Point, 0);
			LabelTimeZone.ForeColor = Color.Black;
			LabelTimeZone.Location = new Point(17, 25);
			LabelTimeZone.Name = "LabelTimeZone";
			LabelTimeZone.Size = new Size(31, 15);
			LabelTimeZone.TabIndex = 27;
			LabelTimeZone.Text = "Time Zone";

			// コンボボックス(タイムゾーン)
			ComboBoxTimeZone.DropDownStyle = ComboBoxStyle.DropDownList;
			ComboBoxTimeZone.FormattingEnabled = true;
			ComboBoxTimeZone.ImeMode = System.Windows.Forms.ImeMode.Off;
			ComboBoxTimeZone.Location = new Point(17, 48);
			ComboBoxTimeZone.Name = "ComboBoxTimeZone";
			ComboBoxTimeZone.Size = new Size(339, 21);
			ComboBoxTimeZone.TabIndex = 26;
			ComboBoxTimeZone.SelectedIndexChanged += new EventHandler(ComboBoxTimeZone_SelectedIndexChanged);

			// ボタン(キャンセル)
			ButtonCancel.Anchor = ((AnchorStyles.Bottom | AnchorStyles.Right));
			ButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			ButtonCancel.Location = new Point(283, 186);
			ButtonCancel.Name = "ButtonCancel";
			ButtonCancel.Size = new Size(100, 23);
			ButtonCancel.TabIndex = 32;
			ButtonCancel.Text = "Close";
			ButtonCancel.UseVisualStyleBackColor = true;
			ButtonCancel.Click += new EventHandler(ButtonCancel_Click);

			// グループボックス(深さ単位)
			GroupBoxDepthUnit.Controls.Add(ComboBoxDepthUnit);
			GroupBoxDepthUnit.Location = new Point(177, 109);
			GroupBoxDepthUnit.Name = "GroupBoxDepthUnit";
			GroupBoxDepthUnit.Size = new Size(205, 63);
			GroupBoxDepthUnit.TabIndex = 33;
			GroupBoxDepthUnit.TabStop = false;
			GroupBoxDepthUnit.Text = "Depth Unit";

			// グループボックス(日付フォーマット)
			GroupBoxDateFormat.Controls.Add(ComboBoxDateFormat);
			GroupBoxDateFormat.Location = new Point(12, 109);
			GroupBoxDateFormat.Name = "GroupBoxDateFormat";
			GroupBoxDateFormat.Size = new Size(159, 63);
			GroupBoxDateFormat.TabIndex = 34;
			GroupBoxDateFormat.TabStop = false;
			GroupBoxDateFormat.Text = "Date Format";

			// グループボックス(タイムゾーンコンボボックス)
			GroupBoxTimeAndDate.Controls.Add(LabelTimeZoneSummerTimeNotAvailable);
			GroupBoxTimeAndDate.Controls.Add(LabelTimeZone);
			GroupBoxTimeAndDate.Controls.Add(ComboBoxTimeZone);
			GroupBoxTimeAndDate.Location = new Point(12, 12);
			GroupBoxTimeAndDate.Name = "GroupBoxTimeAndDate";
			GroupBoxTimeAndDate.Size = new Size(371, 90);
			GroupBoxTimeAndDate.TabIndex = 35;
			GroupBoxTimeAndDate.TabStop = false;
			GroupBoxTimeAndDate.Text = "Time and Date";

			// ラベル(タイムゾーン夏時間ラベル)
			LabelTimeZoneSummerTimeNotAvailable.AutoSize = true;
			LabelTimeZoneSummerTimeNotAvailable.Location = new Point(95, 27);
			LabelTimeZoneSummerTimeNotAvailable.Name = "LabelTimeZoneSummerTimeNotAvailable";
			LabelTimeZoneSummerTimeNotAvailable.Size = new Size(259, 13);
			LabelTimeZoneSummerTimeNotAvailable.TabIndex = 28;
			LabelTimeZoneSummerTimeNotAvailable.Text = "Summer time is not set for the current time zone.";

			// フォーム
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			BackColor = Color.FromArgb(152, 180, 194);
			CancelButton = ButtonCancel;
			ClientSize = new Size(400, 221);
			Controls.Add(GroupBoxTimeAndDate);
			Controls.Add(GroupBoxDateFormat);
			Controls.Add(GroupBoxDepthUnit);
			Controls.Add(ButtonCancel);
			FormBorderStyle = FormBorderStyle.FixedToolWindow;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "OptionsForm";
			StartPosition = FormStartPosition.CenterParent;
			Text = "Options";
			Load += new EventHandler(OptionsForm_Load);
			GroupBoxDepthUnit.ResumeLayout(false);
			GroupBoxDateFormat.ResumeLayout(false);
			GroupBoxTimeAndDate.ResumeLayout(false);
			GroupBoxTimeAndDate.PerformLayout();
			ResumeLayout(false);
		}

		/// <summary>
		/// 初期化処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OptionsForm_Load(object sender, EventArgs e)
		{
			try {
				// 言語更新
				OptionsForm_LanguageUpdate(this, new EventArgs());

				// レジストリにある日付設定を取得
				string registTag = string.Empty;
				// registTag is filled by reference; if it matches no item Tag below, no date
				// format is selected and the handler does not run.
				CatRegistry.Instance.GetDateFormat(ref registTag);

				// 日付フォーマットコンボボックス更新
				ComboBoxDateFormat.Items.Clear();
				// The Tag strings are the values stored in the registry and later parsed by
				// Date.GetFormat; the first argument is the text shown in the list.
				ComboBoxDateFormat.Items.Add(new ComboBoxItem("YYYY/MM/DD", "YYMD"));
				ComboBoxDateFormat.Items.Add(new ComboBoxItem("YYYY/MM/DD (Local)", "YYMD_Locale"));
				ComboBoxDateFormat.Items.Add(new ComboBoxItem("DD/MM/YYYY", "DMY"));
				ComboBoxDateFormat.Items.Add(new ComboBoxItem("DD/MM/YYYY (Local)", "DMY_Locale"));
				ComboBoxDateFormat.Items.Add(new ComboBoxItem("MM/DD/YYYY", "MDY"));
				ComboBoxDateFormat.Items.Add(new ComboBoxItem("MM/DD/YYYY (Local)", "MDY_Locale"));
				ComboBoxDateFormat.Items.Add(new ComboBoxItem("YYYY-MM-DD", "YYMD_Hyphen"));

				// Setting SelectedItem here raises ComboBoxDateFormat_SelectedIndexChanged during
				// Load; that handler compares the parsed format with the registry value and writes
				// only when they differ.
				foreach (ComboBoxItem item in ComboBoxDateFormat.Items) {
					if (item.Tag == registTag) {
						ComboBoxDateFormat.SelectedItem = item;
						break;
					}
				}

				// 深さフォーマットコンボボックス更新
				string registDepthFormat = string.Empty;
				// As with the date format, an unmatched stored depth value leaves the list with no
				// selection.
				CatRegistry.Instance.GetDepthFormat(ref registDepthFormat);

				// コンボボックス(深さ単位)
				ComboBoxDepthUnit.Items.Clear();
				// The Tags are the registry values parsed by Depth.GetFormat.
				ComboBoxDepthUnit.Items.Add(new ComboBoxItem("Meter", "Meter"));
				ComboBoxDepthUnit.Items.Add(new ComboBoxItem("Meter (Local)", "MeterLocale"));
				ComboBoxDepthUnit.Items.Add(new ComboBoxItem("Feet", "Feet"));
				ComboBoxDepthUnit.Items.Add(new ComboBoxItem("Feet (Local)", "FeetLocale"));

				// Selecting the stored item raises ComboBoxDepthUnit_SelectedIndexChanged, which
				// again writes only on a difference.
				foreach (ComboBoxItem item in ComboBoxDepthUnit.Items) {
					if (item.Tag == registDepthFormat) {
						ComboBoxDepthUnit.SelectedItem = item;
						break;
					}
				}

				// Plain DisplayName strings are listed, and the registry holds the same text, so a
				// stored zone is matched only by exact display text.
				ComboBoxTimeZone.Items.Clear();

				// システムに登録されているタイムゾーン情報を取得
				ReadOnlyCollection<TimeZoneInfo> timeZoneInfo = TimeZoneInfo.GetSystemTimeZones();

				// コンボボックスに追加
				foreach (TimeZoneInfo info in timeZoneInfo) {
					// Items keep the order that GetSystemTimeZones returns.
					ComboBoxTimeZone.Items.Add(info.DisplayName);
				}

				// 登録タイムゾーン取得
				string retTimeZone = string.Empty;
				// Because the selection made from this value equals the stored one, the handler
				// skips its body, so the offset text and summer-time label are not refreshed on
				// load.
				CatRegistry.Instance.GetTimeZone(ref retTimeZone);

				// 選択表示
				ComboBoxTimeZone.SelectedItem = retTimeZone;

			} catch (Exception ex) {
				ExceptionLog.Instance.Write("CatDataCollector.OptionsForm.OptionsForm_Load", ex);
			}
		}

		/// <summary>
		/// 言語変更
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OptionsForm_LanguageUpdate(object sender, EventArgs e)
		{
			try {
				// The second argument is the same English text that InitializeComponent sets.
				Text = LanguageData.Instance.GetTagFromName("OptionsForm/Title", "Options");
				GroupBoxTimeAndDate.Text = LanguageData.Instance.GetTagFromName("OptionsForm/GroupBox01", "Time and Date");
				GroupBoxDepthUnit.Text = LanguageData.Instance.GetTagFromName("OptionsForm/GroupBox02", "Depth Unit");
				GroupBoxDateFormat.Text = LanguageData.Instance.GetTagFromName("OptionsForm/GroupBox03", "DateFormat");
				ButtonCancel.Text = LanguageData.Instance.GetTagFromName("OptionsForm/Button_Cancel", "Close");
			} catch (Exception ex) {
				ExceptionLog.Instance.Write("CatDataCollector.OptionsForm.OptionsForm_LanguageUpdate", ex);
			}
		}

		/// <summary>
		/// 日付変更時
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ComboBoxDateFormat_SelectedIndexChanged(object sender, EventArgs e)
		{
			try {
				// With no selection the cast yields null, and the Tag access below throws; the
				// error is logged and nothing is written.
				ComboBoxItem registTag = (ComboBoxItem)ComboBoxDateFormat.SelectedItem;

				// Both values are compared as parsed DateFormat values, so the registry write and
				// the notification happen only on a real change.
				DateFormat target = CatRegistry.Instance.GetDateFormat();
				DateFormat source = Date.GetFormat(registTag.Tag);

				if (target != source) {
					CatRegistry.Instance.SetDateFormat(registTag.Tag);
					if (bChange == true) {
						DisplayEvent.Invoke(this, new EventArgs());
					}
				}

			} catch (Exception ex) {
				ExceptionLog.Instance.Write("CatDataCollector.OptionsForm.ComboBoxDateFormat_SelectedIndexChanged", ex);
			}
		}

		/// <summary>
		/// 深さ表示変更時
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ComboBoxDepthUnit_SelectedIndexChanged(object sender, EventArgs e)
		{
			try {
				// With no selection the Tag access throws and the error is logged.
				ComboBoxItem registTag = (ComboBoxItem)ComboBoxDepthUnit.SelectedItem;

				DepthFormat target = CatRegistry.Instance.GetDepthFormat();
				// The stored and chosen units are compared as DepthFormat values before anything
				// is saved.
				DepthFormat source = Depth.GetFormat(registTag.Tag);

				if (target != source) {
					CatRegistry.Instance.SetDepthFormat(registTag.Tag);
					if (bChange == true) {
						DisplayEvent.Invoke(this, new EventArgs());
					}
				}

			} catch (Exception ex) {
				ExceptionLog.Instance.Write("CatDataCollector.OptionsForm.ComboBoxDepthUnit_SelectedIndexChanged", ex);
			}
		}

		/// <summary>
		/// 選択タイムゾーン変更時
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ComboBoxTimeZone_SelectedIndexChanged(object sender, EventArgs e)
		{
			try {
				// 登録済みタイムゾーン取り出し
				string timeZone = string.Empty;
				CatRegistry.Instance.GetTimeZone(ref timeZone);

				// 選択されたタイムゾーンと比較
				string registTag = ComboBoxTimeZone.SelectedItem.ToString();
				// This is an ordinal string comparison of display names; an equal name means
				// nothing is saved, relabelled or notified.
				if (timeZone != registTag) {
					// レジストリに登録
					CatRegistry.Instance.SetTimeZone(registTag);

					// 現在のタイムゾーン情報を取得
					TimeZoneInfo local = TimeZoneInfo.Local;

					// システムに登録されているタイムゾーン情報を取得
					ReadOnlyCollection<TimeZoneInfo> timeZoneInfo = TimeZoneInfo.GetSystemTimeZones();

					// 登録情報を検索し、夏時間情報、UTC時間を取得
					foreach(TimeZoneInfo info in timeZoneInfo) {
						// This looks up the TimeZoneInfo whose display name was chosen; if none
						// matches, the labels keep their previous state.
						if (string.Compare(registTag, info.DisplayName) == 0) {
							// The summer-time label is shown when the zone supports daylight
							// saving time and hidden otherwise.
							LabelTimeZoneSummerTimeNotAvailable.Visible = info.SupportsDaylightSavingTime;
							// Duration removes the sign, so hours and minutes are non-negative and
							// the sign comes from Ticks. For example, an offset of -03:30 gives
							// hourOffset 3, minOffset 30 and plusOffset false, which shows "Time
							// Zone (UTC -03:30)".
							int hourOffset = info.BaseUtcOffset.Duration().Hours;
							bool plusOffset = info.BaseUtcOffset.Ticks > 0;
							int minOffset = info.BaseUtcOffset.Duration().Minutes;

							// A zero base offset shows the plain label with no UTC suffix.
							if (hourOffset == 0 && minOffset == 0) {
								LabelTimeZone.Text = "Time Zone";
							} else {
								LabelTimeZone.Text = string.Format("Time Zone (UTC {0}{1}:{2})",
									(plusOffset ? "+" : "-"), hourOffset.ToString("D2"), minOffset.ToString("D2"));
							}
							break;
						}
					}
					// The notification comes after the registry write and the label update, so the
					// callback sees the new zone.
					if (bChange == true) {
						DisplayEvent.Invoke(this, new EventArgs());
					}
				}
			} catch (Exception ex) {
				ExceptionLog.Instance.Write("CatDataCollector.OptionsForm.ComboBoxTimeZone_SelectedIndexChanged", ex);
			}
		}

		/// <summary>
		/// 表示変更時イベントセット
		/// </summary>
		/// <param name="displayEvent"></param>
		public void SetDisplayEvent(CatDataEvent.CatDataEvent.DisplayEventHandler displayEvent)
		{
			// Calling this turns on notifications. A later call replaces the stored callback
			// rather than adding another one.
			try {
				bChange = true;
				DisplayEvent = displayEvent.Invoke;
			} catch (Exception ex) {
				ExceptionLog.Instance.Write("CatDataCollector.OptionsForm.SetDisplayEvent", ex);
			}
		}

		/// <summary>
		/// クローズボタンクリック時
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ButtonCancel_Click(object sender, EventArgs e)
		{
			try {
				// ButtonCancel is also the form's CancelButton with DialogResult.Cancel, so Escape
				// ends the dialog the same way; settings already saved stay saved.
				Close();
			} catch (Exception ex) {
				ExceptionLog.Instance.Write("CatDataCollector.OptionsForm.ButtonCancel_Click", ex);
			}
		}
	}
}
