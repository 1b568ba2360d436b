/*
 * Shows a purchase screen for one game, listing its description, its store price and a BUY cell.
 * Each time the page appears it builds that table and then asks the platform's store service for
 * the price, found through DependencyService, using Device.OS to choose between iOS and Android.
 * The callbacks are assigned before each request is sent, so the service's reply has somewhere to
 * go. A BUY tap acts only after a price has arrived. A successful purchase or a restore marks the
 * game as purchased both in App.Games and in its persisted GamePurchaseStatus row, then pops the
 * page.
 */
using Xamarin.Forms;
using System.Threading.Tasks;
using System.Collections.Generic;
using System;
using System.Linq;


namespace branoria
{
	public partial class PurchasePage : ContentPage
	{

		string gameName;
		string description;
		Xamarin.Forms.TextCell priceCell;
		Xamarin.Forms.TableView tableView         = new Xamarin.Forms.TableView { Intent = Xamarin.Forms.TableIntent.Form };

		IInAppPurchase iapInterface;
		IInAppBilling iabInterface;
		/// <summary>
		/// Stays null until the store returns a price. While it is null, tapping BUY does nothing.
		/// </summary>
		decimal? price;


		public PurchasePage (string gameName, string description)
		{
			InitializeComponent ();

			this.gameName = gameName;
			this.description = description;

		}


		protected override void OnAppearing() {
			base.OnAppearing ();
			DrawUI ();

			if (Device.OS == TargetPlatform.iOS) {
				GetInfoIOS ();
			}
			if (Device.OS == TargetPlatform.Android) {
				GetInfoAndroid ();
			}
		}

		public void GetInfoIOS() {

			// Hook up StoreModule to iOS Core Code
			iapInterface = DependencyService.Get<IInAppPurchase> ();
			bool canMakePurchase =  iapInterface.CanMakePurchase ();
			if (!canMakePurchase) {
				// No purchases possible -
				DisplayAlert ("Purchase Error", "Account not enabled to make purchases.", "OK");
				Navigation.PopAsync ();
			} else {
				// Get Product ID for the game
				string productId = GetProductIDiOS (gameName);

				// Ask for price
				iapInterface.PriceRequestFailed = async () => {
					await DisplayAlert ("Connection Error", "Error connecting the App Store.  Please try again later.", "OK");
					await Navigation.PopAsync ();
				};

				// Set Price in UI
				iapInterface.ReceivedGamePrice = (p) => {
					
					// A null p means the store answered without a price. The cell then shows an
					// error, and price stays null so BUY stays inactive.
					if (p != null) {
						price = p;
						// The "C" format uses the current culture's currency. For example, 1.99
						// shows as "$1.99" under en-US.
						priceCell.Text = p.Value.ToString("C");
					} else {
						priceCell.Text = "Error retreiving price.";
					}

				};

				// Retreive Price of Product
				iapInterface.RequestGamePrice (productId);

			}
		}


		/// <summary>
		/// Uses the global service instance. Assigning the callbacks replaces any that were set on
		/// it earlier.
		/// </summary>
		public void GetInfoAndroid() {

			// Hook up StoreModule to Android Core Code
			iabInterface = DependencyService.Get<IInAppBilling> (DependencyFetchTarget.GlobalInstance);



			// Ask for price
			iabInterface.PriceRequestFailed = async () => {
				await DisplayAlert ("Connection Error", "Error connecting the Play Store.  Please try again later.", "OK");
				await Navigation.PopAsync ();
			};

			// Set Price in UI
			iabInterface.ReceivedGamePrice = (p) => {

				if (p != null) {
					
					// convert the string value to a decimal variable
					string trimmed = p.Remove(0, 1);
					// On Android the price arrives as a formatted string. Its first character, the
					// currency symbol, is removed before parsing: "$2.99" becomes "2.99", which
					// parses to 2.99m. The cell shows the original string.
					price = Decimal.Parse(trimmed);
					priceCell.Text = p; 
				} else {
					priceCell.Text = "Error retreiving price.";
				}

			};

			// Already Purchased
			iabInterface.AlreadyPurchased = async () => {
				await DisplayAlert ("Restoring Purchase", "You have already purchased this game and it will be restored.", "OK");

				// A restore updates the same state as a successful purchase. First requires a game
				// in App.Games whose Name matches gameName.
				IGame s = App.Games.Where (x => x.Name == gameName).First ();
				s.IsPurchased = true;


				// The row is loaded, its Purchased flag is set, and the row is written back, so
				// the purchase persists.
				var ss = App.Context.Connection.Table<GamePurchaseStatus> ().Where (x => x.GameName == gameName).FirstOrDefault ();
				ss.Purchased = true;
				App.Context.Connection.Update (ss);

				await Navigation.PopAsync ();
			};
		

			// Retreive Price of Product
			iabInterface.RequestGamePrice (GetProductIDAndroid(gameName));


		}


		/// <summary>
		/// The price cell is kept in a field so the store callbacks can update its text later.
		/// </summary>
		void DrawUI() {

			// Basic Information
			var infoSection = new TableSection("Purchase Options");
			infoSection.Add (new Xamarin.Forms.TextCell { Text = "Module: " + description });

			priceCell = new Xamarin.Forms.TextCell { Text = "Price: Retreiving from store" };
			infoSection.Add (priceCell);

			tableView.Root.Add (infoSection);
			Grid.SetRow (tableView, 0);

			// Add the Button
			var buyCell = new Xamarin.Forms.TextCell { 
				Text = "BUY", 
				Detail = "Will also restore if previously purchased",
				TextColor = Color.Red
			};
			// On each tap, the success and failure handlers are set first. The spinner is then
			// started, and the purchase request runs through Task.Run. Both handlers stop the
			// spinner before alerting or popping.
			buyCell.Tapped += async (sender, e) => {  

				// Store the Purchase
				if (price != null) {
				    if (Device.OS == TargetPlatform.iOS) {

						iapInterface.PurchaseFailed = async (s) => {

							StopSpinner();
							await DisplayAlert ("Purchase Failed", s, "OK");
							await Navigation.PopAsync ();
						};

						iapInterface.PurchaseSucceeded = async () => {

							StopSpinner();

							IGame s = App.Games.Where (x => x.Name == gameName).First ();
							s.IsPurchased = true;

							var ss = App.Context.Connection.Table<GamePurchaseStatus> ().Where (x => x.GameName == gameName).FirstOrDefault ();
							ss.Purchased = true;
							App.Context.Connection.Update (ss);

							await Navigation.PopAsync ();

						};


						StartSpinner();
						await Task.Run(()=> iapInterface.RequestPurchaseOfGame(GetProductIDiOS(gameName)));

					}

					if (Device.OS == TargetPlatform.Android) {

						iabInterface.PurchaseFailed = async (s) => {

							StopSpinner();
							await DisplayAlert ("Purchase Failed", s, "OK");
							await Navigation.PopAsync ();
						};

						iabInterface.PurchaseSucceeded = async () => {

							StopSpinner();


							IGame s = App.Games.Where (x => x.Name == gameName).First ();
							s.IsPurchased = true;

							var ss = App.Context.Connection.Table<GamePurchaseStatus> ().Where (x => x.GameName == gameName).FirstOrDefault ();
							ss.Purchased = true;
							App.Context.Connection.Update (ss);

							await Navigation.PopAsync ();
						};


						StartSpinner();
						await Task.Run(()=> iabInterface.RequestPurchaseOfGame(GetProductIDAndroid(gameName)));
					}

				}

			};

			infoSection.Add (buyCell);



			// Add the TAbleView to the grid
			ContentGrid.Children.Add (tableView);

		}

		/// <summary>
		/// Maps a game's display name to its App Store product ID. Any name not listed returns
		/// null.
		/// </summary>
		string GetProductIDiOS(string gameName) {
			switch (gameName) {
			case "Skins Purse":
				return "com.tc.gsa.skinspurse";

			case "Skins Hole":
				return "com.tc.gsa.skinshole";
			case "Point":
				return "com.tc.gsa.point";
			case "Nassau":
				return "com.tc.gsa.nassau";
			case "Dot":
				return "com.tc.gsa.dot";

			}

			return null;
		}

		/// <summary>
		/// Same mapping for Play Store product IDs, which are bare lowercase names.
		/// </summary>
		string GetProductIDAndroid(string gameName) {
			switch (gameName) {
			case "Skins Purse":
				return "skinspurse";

			case "Skins Hole":
				return "skinshole";
			case "Point":
				return "point";
			case "Nassau":
				return "nassau";
			case "Dot":
				return "dot";

			}

			return null;
		}



		/// <summary>
		/// Shows the activity indicator together with its overlay grid. StopSpinner reverses both.
		/// </summary>
		void StartSpinner() {
			activity.IsVisible = true;
			activity.IsRunning = true;
			ActivityGrid.IsVisible = true;
		}

		void StopSpinner() {
			activity.IsVisible = false;
			activity.IsRunning = false;
			ActivityGrid.IsVisible = false;
		}

	}
}
