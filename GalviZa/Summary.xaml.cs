/*
 * Each time the page appears, it counts unsent meetings stored in a local file and scheduled rows
 * from another file, then shows scheduled, executed and remaining counts. It also shows a target
 * that depends on whether the user's designation or employee ID appears in comma-separated zone
 * lists. Any exception is shown in a popup.
 */
using Plugin.Connectivity;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GalviZa;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using System.Data;

namespace GalviZa {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Summary : ContentPage {
		private List<clsFAS_DemoMeeting> lstFASMeetingData;
		private string strData = "";
		public Summary() {
			try {
				InitializeComponent();
				// Counts are rebuilt on every appearance, so they pick up file changes made
				// elsewhere.
				this.Appearing += CP_Appearing;
			} catch(Exception ex) {
				PopupNavigation.Instance.PushAsync(new Common.Popup("exception", ex.Message, false), true);
			}
		}

		private void CP_Appearing(object sender, EventArgs e) {
			try {
				// Reset first so repeated appearances don't add to earlier counts.
				lstFASMeetingData = new List<clsFAS_DemoMeeting>();
				strData = Utilities.ReadFile(Utilities.fileFASMeeting);
				DataTable dtScheduleForExecution;
				if(strData != "") {
					// Each non-empty line holds its own JSON array of meetings.
					string[] strSplitter = strData.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
					List<clsFAS_DemoMeeting> tmpList;
					for(int i = 0; i < strSplitter.Count(); i++) {
						if(strSplitter[i] != "") {
							tmpList = JsonConvert.DeserializeObject<List<clsFAS_DemoMeeting>>(strSplitter[i]);
							for(int j = 0; j < tmpList.Count(); j++) {
								// A meeting counts as executed only if it has a meeting ID, has a
								// schedule ID and has not been sent.
								if(tmpList[j].MeetingID != 0 && tmpList[j].FarmerDetail.ScheduleID != 0 && tmpList[j].isSent == 0) {

									lstFASMeetingData.Add(tmpList[j]);
								}
							}
						}
					}
				}
				if(Utilities.FindInArray(Utilities.strZoneDegID.Split(','), Settings.DesignationID) || (Utilities.FindInArray(Utilities.strZoneEmpID.Split(','), Settings.EmployeeID))) {
					lblTarget.Text = "1";
				} else {
					lblTarget.Text = "6";
				}
				dtScheduleForExecution = Utilities.LoadDataFromFiles_Deserialize_DataTable(Utilities.fileScheduleForExecution);


				lblScheduled.Text = dtScheduleForExecution.Rows.Count.ToString();
				lblExecuted.Text = lstFASMeetingData.Count.ToString();
				// For example, 10 scheduled rows and 4 executed meetings give 6.
				lblRemain.Text = (dtScheduleForExecution.Rows.Count - lstFASMeetingData.Count).ToString();
			}
			catch(Exception ex) {
				PopupNavigation.Instance.PushAsync(new Common.Popup("exception", ex.Message, false), true);
			}
		}
	}
}
