/*
 * Manages the list of codes shown in a ListView, split between the user's own codes and the other
 * codes kept in the local database. Both lists are rebuilt from LocalDatabase.Instance, wrapped in
 * PlaqueWithMsg with a read flag, and pushed into one PlaquesAdapter. The isCreatingNewCode flag
 * picks which list is shown and which empty-state message the nocode TextView gives. getAllCodes
 * or showOthersCodes must create the adapter before showMyCodes, updateListAzureCode or
 * addCodeIntoDatabase run, as those call it directly. The add button either opens a modal that
 * creates a code, within a per-user limit fetched from the server, or opens the new-message
 * screen.
 */
#pragma warning disable CS1591
#pragma warning disable CS0219
#pragma warning disable CS0168
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Java.Net;
#pragma warning restore CS1591
#pragma warning restore CS0219
#pragma warning restore CS0168

namespace Bravarel
{
	public class AllCodes
	{
		private Langue langue = new Langue();
		private Android.Widget.TextView ms;
		private Android.Widget.TextView p;
		private ProgressHandler Ph = new ProgressHandler();
		private Android.Widget.TextView textviewremainingcode;
		/// <summary>
		/// Language suffix from langue.QuelleLangue(), appended to every string resource name
		/// looked up here; it is set only in getAllCodes, and before that a null suffix leaves just
		/// the base name.
		/// </summary>
		private string additif;
		/// <summary>
		/// The user's own codes, sorted with unread discussions first.
		/// </summary>
		private List<PlaqueWithMsg> listCodeAzure = new List<PlaqueWithMsg>();
		/// <summary>
		/// Local-database codes that do not belong to the user, sorted the same way.
		/// </summary>
		private List<PlaqueWithMsg> listCodePhone = new List<PlaqueWithMsg>();
		private Button buttonPLUS;
		private Button buttonSettings;
		private LinearLayout layoutReglages;
		private LinearLayout layoutPlaques;
		private LinearLayout LayoutMail;
		private bool isClikedAjout = false;
		/// <summary>
		/// True while the own-codes list is shown, when the add button creates a code; false while
		/// the other list is shown, when it opens a new message.
		/// </summary>
		private bool isCreatingNewCode = true;
		private ProgressBar Pb;
		private ServiceWeb sw;
		private Android.App.Dialog myDialog;
		private PlaquesAdapter PlaquesAdapter;
		private string monId;
		private List<TokenDB> listeCards;
		private Android.App.Activity MainActivity;
		private ListView ListViewCodes;
		private string PackageName;
		/// <summary>
		/// Raw own-code rows; a non-null value tells updateListAzureCode and newSharedCodeAdded
		/// that getAllCodes or an insert has already loaded data.
		/// </summary>
		private List<CodeDB> azureCode;
		private TextView nocode;
		/// <summary>
		/// First visible row recorded at the previous scroll-state change, used to tell scroll
		/// direction.
		/// </summary>
		private int lastpositionscroll = 0;
		public AllCodes(MainActivity ma, ListView lv, string packagename, TextView nocode)
		{
			MainActivity = ma;
			ListViewCodes = lv;
			PackageName = packagename;
			this.nocode = nocode;

			sw = ServiceWeb.Instance;



		}

		/// <summary>
		/// Same setup as the other constructor; isconnectedToInternet2 later casts the stored
		/// activity back to one of the two types.
		/// </summary>
		public AllCodes(TextingActivity ma, ListView lv, string packagename, TextView nocode)
		{
			MainActivity = ma;
			ListViewCodes = lv;
			PackageName = packagename;
			this.nocode = nocode;
			sw = ServiceWeb.Instance;

		}





		/// <summary>
		/// Does nothing until an adapter exists.
		/// </summary>
		public void changeStatusMyCodes(){
			if (PlaquesAdapter != null) {
				PlaquesAdapter.userWantToChangeStatus();
			}
		}

		public List<PlaqueWithMsg> getListOfCodesAzure(){
			return listCodeAzure;
		}

		public List<PlaqueWithMsg> getListOfCodesPhone()
		{
			return listCodePhone;
		}

	
		/// <summary>
		/// Reloads both lists from the local database, then shows the one that matches
		/// isCreatingNewCode and refreshes the empty-state view.
		/// </summary>
		public void updateListAzureCode()
		{
			if (azureCode != null)
			{
				
				LocalDatabase localdb = LocalDatabase.Instance;
				azureCode = localdb.getAllCodeSavedInsideLocalDBBelongsToUser();
				listCodeAzure = convertListCodeIntoCodeWithMsg(azureCode);
				listCodePhone = convertListCodeIntoCodeWithMsg(localdb.getAllCodeSavedInsideLocalDBDontBelongToUser());
				PlaquesAdapter.swapItems(listCodePhone);
				if (isCreatingNewCode)
				{
					PlaquesAdapter.swapItems(listCodeAzure);
					PlaquesAdapter.NotifyDataSetChanged();
					updateMsgFunctionList();

				}
				else
				{
					PlaquesAdapter.swapItems(listCodePhone);
					PlaquesAdapter.NotifyDataSetChanged();
					updateMsgFunctionList();

				}

			}
		}

		/// <summary>
		/// Replaces the own-codes list with the given rows only while that list is shown; otherwise
		/// the rows are dropped and listCodeAzure stays as it was.
		/// </summary>
		public void newSharedCodeAdded(List<CodeDB> listCodeShared)
		{
			if (azureCode != null)
			{
				LocalDatabase localdb = LocalDatabase.Instance;
				if (isCreatingNewCode)
				{
					listCodeAzure = convertListCodeIntoCodeWithMsg(listCodeShared);
					PlaquesAdapter.swapItems(listCodeAzure);
					PlaquesAdapter.NotifyDataSetChanged();
					updateMsgFunctionList();

				}

			}
		}


		/// <summary>
		/// Marks each code read when the local database reports no unread discussion for its
		/// IdCodeAzure.
		/// </summary>
		private List<PlaqueWithMsg> convertListCodeIntoCodeWithMsg(List<CodeDB> listCodeFromAzure)
		{
			List<PlaqueWithMsg> listCodeAzureFunc = new List<PlaqueWithMsg>();
			foreach (CodeDB code in listCodeFromAzure)
			{
				PlaqueWithMsg pwm = new PlaqueWithMsg(code);
				LocalDatabase localdb = LocalDatabase.Instance;
				pwm.msgRead = !localdb.isDisucssionUnread(code.IdCodeAzure);
				listCodeAzureFunc.Add(pwm);

			}
			// OrderBy on a bool puts false before true, so unread codes come first, and because
			// the sort is stable the database order holds within each group: [A read, B unread, C
			// read] becomes [B, A, C].
			return listCodeAzureFunc.OrderBy(arg => arg.msgRead).ToList();
		}

		/// <summary>
		/// Any exception from the name lookup, such as having no network, gives false.
		/// </summary>
		public bool isconnectedToInternet()
		{
			try
			{
				InetAddress addr = InetAddress.GetByName("google.com");
				return !addr.Equals("");
			}
			catch (Exception e)
			{
				return false;

			}

		}

		private bool isconnectedToInternet2()
		{

			// The cast is chosen by the string in StaticClass.currentActivity, so if that string
			// does not match the stored activity's real type the cast throws InvalidCastException.
			if (StaticClass.currentActivity == "TextingActivity")
			{

				return ((TextingActivity)MainActivity).isconnectedToInternet();
			}
			else
			{

				return ((MainActivity)MainActivity).isconnectedToInternet();
			}
		}

		/// <summary>
		/// Always reloads the other codes from the database; the first call builds and attaches the
		/// adapter, and later calls reuse it.
		/// </summary>
		public void showOthersCodes(bool iscreatingnewcode)
		{
			isCreatingNewCode = iscreatingnewcode;


			LocalDatabase localdb = LocalDatabase.Instance;
			listCodePhone = convertListCodeIntoCodeWithMsg(localdb.getAllCodeSavedInsideLocalDBDontBelongToUser());

			if (PlaquesAdapter == null)
			{
				PlaquesAdapter = new PlaquesAdapter(MainActivity, listCodePhone, sw, PackageName, StaticClass.idcodeazure);
				ListViewCodes.Divider = null;

				ListViewCodes.Adapter = PlaquesAdapter;

			}
			else
			{
				PlaquesAdapter.swapItems(listCodePhone);
				PlaquesAdapter.setIsMyCodeListShown(isCreatingNewCode);

				PlaquesAdapter.NotifyDataSetChanged();
			}

			updateMsgFunctionList();
		}

		/// <summary>
		/// When the shown list is empty, hides the ListView and shows a localized message whose
		/// resource name is a base name plus additif: the own list uses msgnocode, the other list
		/// nouserreached.
		/// </summary>
		private void updateMsgFunctionList()
		{
			if (isCreatingNewCode)
			{

				if (listCodeAzure.Count > 0)
				{
					nocode.Visibility = ViewStates.Gone;
					ListViewCodes.Visibility = ViewStates.Visible;
				}
				else
				{
					nocode.Visibility = ViewStates.Visible;
					ListViewCodes.Visibility = ViewStates.Gone;
					// GetIdentifier returns 0 when no resource has that name, and GetString(0)
					// then throws Resources.NotFoundException.
					nocode.Text = MainActivity.GetString(MainActivity.Resources.GetIdentifier("msgnocode" + additif, "string", PackageName));
				}
			}
			else
			{
				if (listCodePhone.Count > 0)
				{
					nocode.Visibility = ViewStates.Gone;
					ListViewCodes.Visibility = ViewStates.Visible;
				}
				else
				{
					nocode.Visibility = ViewStates.Visible;
					ListViewCodes.Visibility = ViewStates.Gone;
					nocode.Text = MainActivity.GetString(MainActivity.Resources.GetIdentifier("nouserreached" + additif, "string", PackageName));
				}
			}
		}
		public bool isCreatinNewCode()
		{
			return isCreatingNewCode;
		}


		/// <summary>
		/// StaticClass.notloadnewdataPlaque is the refresh-needed flag, so the server is asked for
		/// the code limit only once until something sets it again; the result is false only when no
		/// user is logged in.
		/// </summary>
		private async Task<bool> getCodesFromServer()
		{
			if (StaticClass.notloadnewdataPlaque)
			{
				if (ServiceWeb.Utilisateur!=null)
				{
					string result = await ServiceWeb.GetCodeOfFreelan(ServiceWeb.Utilisateur.id);

					// A non-numeric reply throws FormatException and one above 32767 throws
					// OverflowException; either way the flag stays set and the next call asks
					// again.
					Quarerio.Constants.nbMaxCode = Convert.ToInt16(result.ToString());
					ServiceWeb.Utilisateur.nbcode = Quarerio.Constants.nbMaxCode.ToString();
					StaticClass.notloadnewdataPlaque = false;

					return true;

				}
                else
				{
					return false;
				}


			}
            else
			{
				return true;
			}		
		}





		public void NewButtonClicked()
		{

			if (isCreatingNewCode)
			{

				askToCreateNewCode();
			}
			else
			{

				newMessageToSend();
			}
		}



		/// <summary>
		/// Shows the cached own list without reading the database again.
		/// </summary>
		public void showMyCodes(bool iscreatinnewcode)
		{

			isCreatingNewCode = iscreatinnewcode;
			PlaquesAdapter.swapItems(listCodeAzure);
			PlaquesAdapter.setIsMyCodeListShown(isCreatingNewCode);

			PlaquesAdapter.NotifyDataSetChanged();

			updateMsgFunctionList();
		}



		private async Task updateCode()
		{
			try
			{

			}
			catch (Exception ex)
			{
                
			}
		}

		/// <summary>
		/// Hides the add button while the list scrolls down and shows it when scrolling up or back
		/// at the top.
		/// </summary>
		private void checkIfUpOrDownAndHideButton(AbsListView.ScrollStateChangedEventArgs e)
		{
			var item = e.View.FirstVisiblePosition;

			// With last position 5: a new first row of 3 or 0 shows the button, 8 hides it, and 5
			// with the button already visible changes nothing.
			if (buttonPLUS.Visibility == Android.Views.ViewStates.Visible && item == lastpositionscroll)
			{
				return;
			}

			if (item < lastpositionscroll || item == 0)
			{
				//up
				buttonPLUS.Visibility = ViewStates.Visible;
			}
			else
			{
				// down
				buttonPLUS.Visibility = ViewStates.Invisible;
			}


			lastpositionscroll = item;

		}

		/// <summary>
		/// Changes only the mode flag; the view follows on the next show or update call.
		/// </summary>
		public void changeIsMyCodeListShown(bool iscreatingnewcode)
		{

			isCreatingNewCode = iscreatingnewcode;

		}


		/// <summary>
		/// Loads both lists and builds a new adapter on each call, so ServiceWeb.Utilisateur must
		/// be set beforehand, because its id is read before the null check.
		/// </summary>
		public void getAllCodes(Android.App.Activity activity, bool lateralfortexting)
		{
			monId = ServiceWeb.Utilisateur.id;
			additif = langue.QuelleLangue();
			if (ServiceWeb.Utilisateur.id != null)
			{
				
					LocalDatabase localdb = LocalDatabase.Instance;
					azureCode = localdb.getAllCodeSavedInsideLocalDBBelongsToUser();
					listCodeAzure = convertListCodeIntoCodeWithMsg(azureCode);
					listCodePhone = convertListCodeIntoCodeWithMsg(localdb.getAllCodeSavedInsideLocalDBDontBelongToUser());
					// The texting side panel lists the other codes and highlights
					// StaticClass.idCodeSelected; otherwise the own codes are listed with
					// StaticClass.idcodeazure.
					if (lateralfortexting)
					{
						PlaquesAdapter = new PlaquesAdapter(activity, listCodePhone, sw, PackageName, StaticClass.idCodeSelected);

						PlaquesAdapter.setIsMyCodeListShown(isCreatingNewCode);
					}
					else
					{
						PlaquesAdapter = new PlaquesAdapter(activity, listCodeAzure, sw, PackageName, StaticClass.idcodeazure);

						PlaquesAdapter.setIsMyCodeListShown(isCreatingNewCode);

					}


				// The adapter is attached only when a ListView was given, but it is created either
				// way so later calls can use it.
				if (ListViewCodes != null)
				{
					ListViewCodes.Divider = null;
					ListViewCodes.Adapter = PlaquesAdapter;
				}
					updateMsgFunctionList();
				
			}
		}


		/// <summary>
		/// Counts entries whose status is non-zero: statuses [1, 0, 1] give 2.
		/// </summary>
		private int getNumberOfCodeNotDeleted(List<PlaqueWithMsg> lpwm)
		{
			int nb = lpwm.FindAll(obj => obj.status!= 0).Count();

			return nb;
		}


		/// <summary>
		/// The limit check runs whatever the fetch returns, so with no user logged in it uses the
		/// previous nbMaxCode.
		/// </summary>
		public async void askToCreateNewCode()
		{
			bool result = await getCodesFromServer();
			if (result)
			{
				checkIfModalNewCodeCanBeShowed();
			}
			else
			{
				checkIfModalNewCodeCanBeShowed();
			}
		}



		private void checkIfModalNewCodeCanBeShowed()
		{

			// With nbMaxCode 3 and three non-zero-status codes, a toast is shown and the modal
			// does not open.
			if (getNumberOfCodeNotDeleted(listCodeAzure) >= Quarerio.Constants.nbMaxCode)
			{
				Toast.MakeText(MainActivity, MainActivity.Resources.GetString(MainActivity.Resources.GetIdentifier("err16C" + additif, "string", PackageName)), ToastLength.Short).Show();
			}
			else
			{
				DisplayModal(MainActivity.Resources, string.Empty);

			}
		}


		public void newMessageToSend()
		{
			Intent myIntent = new Intent();
			myIntent.SetClass(MainActivity, typeof(NouvMessageActivity));
			// isconnectedToInternet2 in this class branches on this value.
			StaticClass.currentActivity = "NouvMessageActivity";
			myIntent.AddFlags(ActivityFlags.NoAnimation);

			MainActivity.StartActivity(myIntent);

			StaticClass.testactivity = false;
			// Android applies this transition only when it is called right after StartActivity.
			MainActivity.OverridePendingTransition(Resource.Animation.pull_down_in, Resource.Animation.pull_down_out);
		}

		/// <summary>
		/// Accepts codes of 1 to 20 characters that are not already among the user's own codes. On
		/// any refusal the Validate button is made clickable again so the user can retry.
		/// </summary>
		public void sendCodeToDB(EditText plaqueTxt, EditText descriptionCode, Android.Widget.Button buttonV)
		{

			if (plaqueTxt.Text.Length > 20)
			{

				fctPopShow(
					MainActivity.Resources.GetString(MainActivity.Resources.GetIdentifier("err1T" + additif, "string", PackageName)),
					MainActivity.Resources.GetString(MainActivity.Resources.GetIdentifier("err25C" + additif, "string", PackageName))
				);

				buttonV.Clickable = true;
				return;

			}
			else if (plaqueTxt.Text == string.Empty)
			{

				fctPopShow(
					MainActivity.Resources.GetString(MainActivity.Resources.GetIdentifier("err1T" + additif, "string", PackageName)),
					MainActivity.Resources.GetString(MainActivity.Resources.GetIdentifier("pasdecode" + additif, "string", PackageName))
				);
				buttonV.Clickable = true;
				return;
			}

			// An exact, case-sensitive match against the user's own codes only.
			bool plaqueAlreadyIsInside = plaqueAlreadyIn(plaqueTxt.Text);




			if (!plaqueAlreadyIsInside)
			{
				// Stays unclickable during the network call; addCodeIntoDatabase makes it
				// clickable again on IMP, ERROR or TAKEN.
				buttonV.Clickable = false;

				addCodeIntoDatabase(plaqueTxt.Text, descriptionCode.Text, buttonV);
			}
			else
			{
				Toast.MakeText(MainActivity, MainActivity.Resources.GetString(MainActivity.Resources.GetIdentifier("err30C" + additif, "string", PackageName)), ToastLength.Short).Show();
				buttonV.Clickable = true;
			}
		}

		/// <summary>
		/// Sends the code to the server and branches on the reply's message: OK saves it locally
		/// under the returned plaqueid, reloads the own list and closes the modal; IMP shows a
		/// taken-code toast; ERROR and TAKEN show a generic error.
		/// </summary>
		public async void addCodeIntoDatabase(string txt, string description, Android.Widget.Button btnValider)
		{


			Plaque plaque = new Plaque("", ServiceWeb.Utilisateur.id, txt, description, "", ServiceWeb.Utilisateur.identifiant, 1, "false", false, false);

			Toast.MakeText(MainActivity, MainActivity.Resources.GetString(MainActivity.Resources.GetIdentifier("msg1P" + additif, "string", PackageName)), ToastLength.Short).Show();

			Newtonsoft.Json.Linq.JToken plaqueAjoute = await sw.InsertPlaque(plaque);


			string plaqueAjoutePlaqueID = "";
			if(plaqueAjoute["message"].ToString() != "ERROR" &&
			   plaqueAjoute["message"].ToString() != "IMP" &&
			   plaqueAjoute["message"].ToString() != "TAKEN")
			{
				if (plaqueAjoute["message"].ToString() == "OK")
				{
					plaqueAjoutePlaqueID = plaqueAjoute["plaqueid"].ToString();
					LocalDatabase localdb = LocalDatabase.Instance;
					localdb.addNewCodeInsideCodeDB(
						txt,
						plaqueAjoutePlaqueID,
						1,
						plaque.idUtilisateur,
						description, "", 0, false,
						false,
						true,
						ServiceWeb.Utilisateur.id,
						false,
						"0",
						false,
						""
					);

					// Rebuilding from the database rather than appending keeps the unread-first
					// order.
					azureCode = localdb.getAllCodeSavedInsideLocalDBBelongsToUser();
					listCodeAzure = convertListCodeIntoCodeWithMsg(azureCode);
					PlaquesAdapter.swapItems(listCodeAzure);
					PlaquesAdapter.NotifyDataSetChanged();
					updateMsgFunctionList();

					// Closes the dialog made by the latest DisplayModal call.
					myDialog.Dismiss();
				}
                else
				{

					// Any other message leaves the dialog open and the button unclickable.
					return;
				}
			}
            else{
				if(plaqueAjoute["message"].ToString() == "IMP"){
					Toast.MakeText(MainActivity, MainActivity.Resources.GetString(MainActivity.Resources.GetIdentifier("codealreadytaken" + additif, "string", PackageName)), ToastLength.Short).Show();
					btnValider.Clickable = true;
					return;
				}

                Toast.MakeText(MainActivity, MainActivity.Resources.GetString(MainActivity.Resources.GetIdentifier("erroraddingcode" + additif, "string", PackageName)), ToastLength.Short).Show();
				btnValider.Clickable = true;
				return;
			}
		}

		/// <summary>
		/// Alert with a single OK button that cancels it.
		/// </summary>
		public void fctPopShow(string titre, string texte)
		{

			Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(MainActivity);
			Android.App.AlertDialog alertDialog = builder.Create();


			alertDialog.SetTitle(titre);
			alertDialog.SetMessage(texte);

			alertDialog.SetButton("OK", (s, EventArgs) =>
			{
				alertDialog.Cancel();
			});
			alertDialog.Show();
		}

		public bool plaqueAlreadyIn(string plaque)
		{
			if (listCodeAzure.Count == 0)
			{
				return false;
			}

			return listCodeAzure.Exists(code => code.plaque == plaque);
		}



		/// <summary>
		/// Builds the add-code modal and wires its field and buttons; sendCodeToDB handles
		/// validation and insertion.
		/// </summary>
		private void DisplayModal(Android.Content.Res.Resources Resources, string callType)
		{
			myDialog = new Android.App.Dialog(MainActivity);
			myDialog.SetContentView(Resource.Layout.modal_code);
			myDialog.SetTitle(Resources.GetString(Resources.GetIdentifier("addcodetitle" + additif, "string", PackageName)));

			EditText plaqueTxt = myDialog.FindViewById<EditText>(Resource.Id.txtPlaque);
			EditText descriptionCode = myDialog.FindViewById<EditText>(Resource.Id.descriptionCode);
			Android.Widget.Button buttonV = myDialog.FindViewById<Android.Widget.Button>(Resource.Id.btnValider);
			Android.Widget.Button buttonAnnuler = myDialog.FindViewById<Android.Widget.Button>(Resource.Id.btnAnnuler);

			// The hint is cleared while the field has focus and the localized plaque hint is put
			// back on blur.
			plaqueTxt.FocusChange += (object sender, View.FocusChangeEventArgs e) =>
			{
				if (e.HasFocus)
				{
					plaqueTxt.Hint = string.Empty;
					plaqueTxt.SetBackgroundResource(Resource.Drawable.ic_withe_button);
				}
				else
				{
					
					plaqueTxt.SetBackgroundResource(Resource.Color.colorWhite);
					plaqueTxt.Hint = Resources.GetString(Resources.GetIdentifier("plaque" + additif, "string", PackageName));
				}
			};



			// Does nothing while Pb is null.
			Action<bool> setBusyIndicator = (bool busy) =>
			{
				if (Pb != null)
				{
					Pb.Visibility = busy ? ViewStates.Visible : ViewStates.Invisible;
				}
			};

			setBusyIndicator(false);


			//close click
			buttonAnnuler.Click += delegate
			{
				myDialog.Dismiss();
			};


			buttonV.Click += delegate
			{
				// Disabling before validation blocks double taps; sendCodeToDB re-enables the
				// button when it refuses the input.
				buttonV.Clickable = false;
				sendCodeToDB(plaqueTxt, descriptionCode, buttonV);
			};



			myDialog.Show();
		}
		private static void OnKey(object sender, View.KeyEventArgs e)
		{
			// Leaves key events unhandled so default processing still runs.
			e.Handled = false;
			if (e.Event.Action == KeyEventActions.Down && e.KeyCode == Keycode.Enter)
			{
			}
		}
	}
}
