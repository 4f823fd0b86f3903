#pragma warning disable 1591
// Generated from the files in Resources/ as Xamarin.Android's build does; the stand-in finds the
// app's Resource class through the ResourceDesigner attribute.

[assembly: global::Android.Runtime.ResourceDesignerAttribute("Bravarel.Resource", IsApplication=true)]

namespace Bravarel
{
	public partial class Resource
	{
		public partial class Animation
		{
			public const int pull_down_in = 0x7f010000;
			public const int pull_down_out = 0x7f010001;
			public const int pushleftin = 0x7f010002;
			public const int pushleftout = 0x7f010003;
			public const int slide_back_right = 0x7f010004;
			public const int slide_left = 0x7f010005;
		}
		public partial class Color
		{
			public const int colorWhite = 0x7f020000;
		}
		public partial class Drawable
		{
			public const int checkgris = 0x7f030000;
			public const int checkrouge = 0x7f030001;
			public const int ic_withe_button = 0x7f030002;
			public const int IconImageNotif = 0x7f030003;
			public const int Logo2 = 0x7f030004;
			public const int msgmoimemesiretour = 0x7f030005;
			public const int msgmoiretour = 0x7f030006;
			public const int msgunbound = 0x7f030007;
			public const int msgunsubriberetour = 0x7f030008;
			public const int ourgoldstroke = 0x7f030009;
			public const int ourgoldstrokegris = 0x7f03000a;
			public const int pdfpreview = 0x7f03000b;
			public const int playbackgroundback = 0x7f03000c;
			public const int playicondown = 0x7f03000d;
		}
		public partial class Id
		{
			public const int AddCard = 0x7f040000;
			public const int addnewcard = 0x7f040001;
			public const int AddNewCardChecked = 0x7f040002;
			public const int AddNewCardLayout = 0x7f040003;
			public const int backbtn = 0x7f040004;
			public const int backBtn = 0x7f040005;
			public const int blabla = 0x7f040006;
			public const int btn_backNC = 0x7f040007;
			public const int btn_envoyerMail = 0x7f040008;
			public const int btnAnnuler = 0x7f040009;
			public const int btnDebloquer = 0x7f04000a;
			public const int btnFermer = 0x7f04000b;
			public const int btnMail = 0x7f04000c;
			public const int btnOk = 0x7f04000d;
			public const int btnSms = 0x7f04000e;
			public const int btnValider = 0x7f04000f;
			public const int buttoncb = 0x7f040010;
			public const int buttonretour = 0x7f040011;
			public const int Buttons = 0x7f040012;
			public const int buttonSEdesabonnertextview = 0x7f040013;
			public const int buttonSendToken = 0x7f040014;
			public const int buttonToPayThisOffre = 0x7f040015;
			public const int CardList_BackBtn = 0x7f040016;
			public const int cardName = 0x7f040017;
			public const int chck_reglages = 0x7f040018;
			public const int check = 0x7f040019;
			public const int codeamount = 0x7f04001a;
			public const int codeSubscription = 0x7f04001b;
			public const int contenu = 0x7f04001c;
			public const int contenu_date = 0x7f04001d;
			public const int cursordiscussioncreated = 0x7f04001e;
			public const int date = 0x7f04001f;
			public const int dateFirstmsg = 0x7f040020;
			public const int datemsglayout = 0x7f040021;
			public const int descriptionCode = 0x7f040022;
			public const int descriptionoffre = 0x7f040023;
			public const int editMdp1 = 0x7f040024;
			public const int editMdp2 = 0x7f040025;
			public const int editMdp3 = 0x7f040026;
			public const int editPseudo = 0x7f040027;
			public const int EmptyCardsMessage = 0x7f040028;
			public const int ExpediteurText = 0x7f040029;
			public const int heure = 0x7f04002a;
			public const int initialOffre = 0x7f04002b;
			public const int InitialText = 0x7f04002c;
			public const int LayoutCardBtn = 0x7f04002d;
			public const int layoutmodif = 0x7f04002e;
			public const int linearLayout1 = 0x7f04002f;
			public const int linearLayoutImage = 0x7f040030;
			public const int linearLayoutMessage = 0x7f040031;
			public const int linearLayoutMsg = 0x7f040032;
			public const int linearLayoutMsg_audio = 0x7f040033;
			public const int linearLayoutMsg_audio_2 = 0x7f040034;
			public const int linearLayoutTime = 0x7f040035;
			public const int linearView = 0x7f040036;
			public const int ListCompte = 0x7f040037;
			public const int listNotifications = 0x7f040038;
			public const int listReglages = 0x7f040039;
			public const int menu_delete = 0x7f04003a;
			public const int menu_edit = 0x7f04003b;
			public const int menu_rename = 0x7f04003c;
			public const int menu_share = 0x7f04003d;
			public const int msgContenu = 0x7f04003e;
			public const int nbcodeoffre = 0x7f04003f;
			public const int NewCard = 0x7f040040;
			public const int newCardToAdd = 0x7f040041;
			public const int nom = 0x7f040042;
			public const int notreadview = 0x7f040043;
			public const int pbHeaderProgress = 0x7f040044;
			public const int playvideoimg = 0x7f040045;
			public const int priceoffre = 0x7f040046;
			public const int priceservice = 0x7f040047;
			public const int realImage = 0x7f040048;
			public const int retourlayout = 0x7f040049;
			public const int roundimage = 0x7f04004a;
			public const int RoundViewCenterRight = 0x7f04004b;
			public const int scroll = 0x7f04004c;
			public const int sedesabonnerbuton = 0x7f04004d;
			public const int settings = 0x7f04004e;
			public const int statusmsg = 0x7f04004f;
			public const int StripeView = 0x7f040050;
			public const int StripeView2 = 0x7f040051;
			public const int subscriptionLayoutCode = 0x7f040052;
			public const int textsize = 0x7f040053;
			public const int textVMail = 0x7f040054;
			public const int textVPseudo = 0x7f040055;
			public const int titlecardacc = 0x7f040056;
			public const int titleoffre = 0x7f040057;
			public const int TitreListeCarte = 0x7f040058;
			public const int trash = 0x7f040059;
			public const int txt_codeehelp = 0x7f04005a;
			public const int txt_nC = 0x7f04005b;
			public const int txt_phrcodeehelp = 0x7f04005c;
			public const int txt_reglage = 0x7f04005d;
			public const int txtPlaque = 0x7f04005e;
			public const int txtv_reglages = 0x7f04005f;
			public const int userName = 0x7f040060;
		}
		public partial class Layout
		{
			public const int AccountInformation_Layout = 0x7f050000;
			public const int ActivityOffre = 0x7f050001;
			public const int AdapterListeBornesSharedCode = 0x7f050002;
			public const int CarteToken = 0x7f050003;
			public const int Compte = 0x7f050004;
			public const int ConversationLayout = 0x7f050005;
			public const int Debloquer = 0x7f050006;
			public const int FadeIn = 0x7f050007;
			public const int FadeOut = 0x7f050008;
			public const int ListCodeSubscription = 0x7f050009;
			public const int ListeOffres = 0x7f05000a;
			public const int lv_reglages = 0x7f05000b;
			public const int modal_code = 0x7f05000c;
			public const int modal_compte = 0x7f05000d;
			public const int modal_recommander = 0x7f05000e;
			public const int nousContacter = 0x7f05000f;
			public const int PaiementOffreActivity = 0x7f050010;
			public const int RechargementActivity = 0x7f050011;
			public const int ReglageRow = 0x7f050012;
			public const int Reglages = 0x7f050013;
			public const int TextMailListView = 0x7f050014;
		}
		public partial class Menu
		{
			public const int popup_menus_editonly = 0x7f060000;
			public const int popup_menus_editonly_fr = 0x7f060001;
		}
		public partial class String
		{
			public const int addacardbutton_en = 0x7f070000;
			public const int addacardbutton_es = 0x7f070001;
			public const int addacardbutton_fr = 0x7f070002;
			public const int addcodetitle_en = 0x7f070003;
			public const int addcodetitle_es = 0x7f070004;
			public const int addcodetitle_fr = 0x7f070005;
			public const int ancienMdp_en = 0x7f070006;
			public const int ancienMdp_es = 0x7f070007;
			public const int ancienMdp_fr = 0x7f070008;
			public const int buttontoaddcard_en = 0x7f070009;
			public const int buttontoaddcard_es = 0x7f07000a;
			public const int buttontoaddcard_fr = 0x7f07000b;
			public const int codealreadytaken_en = 0x7f07000c;
			public const int codealreadytaken_es = 0x7f07000d;
			public const int codealreadytaken_fr = 0x7f07000e;
			public const int codeehelp_en = 0x7f07000f;
			public const int codeehelp_es = 0x7f070010;
			public const int codeehelp_fr = 0x7f070011;
			public const int compte_en = 0x7f070012;
			public const int compte_es = 0x7f070013;
			public const int compte_fr = 0x7f070014;
			public const int contact_en = 0x7f070015;
			public const int contact_es = 0x7f070016;
			public const int contact_fr = 0x7f070017;
			public const int debloque_en = 0x7f070018;
			public const int debloque_es = 0x7f070019;
			public const int debloque_fr = 0x7f07001a;
			public const int debloquer_en = 0x7f07001b;
			public const int debloquer_es = 0x7f07001c;
			public const int debloquer_fr = 0x7f07001d;
			public const int deco_en = 0x7f07001e;
			public const int deco_es = 0x7f07001f;
			public const int deco_fr = 0x7f070020;
			public const int deletejustmessages_en = 0x7f070021;
			public const int deletejustmessages_es = 0x7f070022;
			public const int deletejustmessages_fr = 0x7f070023;
			public const int DescriptionNewCard_en = 0x7f070024;
			public const int DescriptionNewCard_es = 0x7f070025;
			public const int DescriptionNewCard_fr = 0x7f070026;
			public const int err16C_en = 0x7f070027;
			public const int err16C_es = 0x7f070028;
			public const int err16C_fr = 0x7f070029;
			public const int err1T_en = 0x7f07002a;
			public const int err1T_es = 0x7f07002b;
			public const int err1T_fr = 0x7f07002c;
			public const int err25C_en = 0x7f07002d;
			public const int err25C_es = 0x7f07002e;
			public const int err25C_fr = 0x7f07002f;
			public const int err30C_en = 0x7f070030;
			public const int err30C_es = 0x7f070031;
			public const int err30C_fr = 0x7f070032;
			public const int erroraddingcode_en = 0x7f070033;
			public const int erroraddingcode_es = 0x7f070034;
			public const int erroraddingcode_fr = 0x7f070035;
			public const int infoaboutsecurity_en = 0x7f070036;
			public const int infoaboutsecurity_es = 0x7f070037;
			public const int infoaboutsecurity_fr = 0x7f070038;
			public const int mailTxt_en = 0x7f070039;
			public const int mailTxt_es = 0x7f07003a;
			public const int mailTxt_fr = 0x7f07003b;
			public const int mdp_en = 0x7f07003c;
			public const int mdp_es = 0x7f07003d;
			public const int mdp_fr = 0x7f07003e;
			public const int msg1P_en = 0x7f07003f;
			public const int msg1P_es = 0x7f070040;
			public const int msg1P_fr = 0x7f070041;
			public const int msgalldeleted_en = 0x7f070042;
			public const int msgalldeleted_es = 0x7f070043;
			public const int msgalldeleted_fr = 0x7f070044;
			public const int msgnocode_en = 0x7f070045;
			public const int msgnocode_es = 0x7f070046;
			public const int msgnocode_fr = 0x7f070047;
			public const int msgNONmdp1_en = 0x7f070048;
			public const int msgNONmdp1_es = 0x7f070049;
			public const int msgNONmdp1_fr = 0x7f07004a;
			public const int msgNONmdp2_en = 0x7f07004b;
			public const int msgNONmdp2_es = 0x7f07004c;
			public const int msgNONmdp2_fr = 0x7f07004d;
			public const int msgNONsuppr1_en = 0x7f07004e;
			public const int msgNONsuppr1_es = 0x7f07004f;
			public const int msgNONsuppr1_fr = 0x7f070050;
			public const int msgNONsuppr2_en = 0x7f070051;
			public const int msgNONsuppr2_es = 0x7f070052;
			public const int msgNONsuppr2_fr = 0x7f070053;
			public const int msgOKmdp_en = 0x7f070054;
			public const int msgOKmdp_es = 0x7f070055;
			public const int msgOKmdp_fr = 0x7f070056;
			public const int msgOKsuppr_en = 0x7f070057;
			public const int msgOKsuppr_es = 0x7f070058;
			public const int msgOKsuppr_fr = 0x7f070059;
			public const int nameoncard_en = 0x7f07005a;
			public const int nameoncard_es = 0x7f07005b;
			public const int nameoncard_fr = 0x7f07005c;
			public const int nC_en = 0x7f07005d;
			public const int nC_es = 0x7f07005e;
			public const int nC_fr = 0x7f07005f;
			public const int nocardadded_en = 0x7f070060;
			public const int nocardadded_es = 0x7f070061;
			public const int nocardadded_fr = 0x7f070062;
			public const int nodeletecode_en = 0x7f070063;
			public const int nodeletecode_es = 0x7f070064;
			public const int nodeletecode_fr = 0x7f070065;
			public const int nouserreached_en = 0x7f070066;
			public const int nouserreached_es = 0x7f070067;
			public const int nouserreached_fr = 0x7f070068;
			public const int nouvMdp2_en = 0x7f070069;
			public const int nouvMdp2_es = 0x7f07006a;
			public const int nouvMdp2_fr = 0x7f07006b;
			public const int nouvMdp_en = 0x7f07006c;
			public const int nouvMdp_es = 0x7f07006d;
			public const int nouvMdp_fr = 0x7f07006e;
			public const int paiement_en = 0x7f07006f;
			public const int paiement_es = 0x7f070070;
			public const int paiement_fr = 0x7f070071;
			public const int pasbloque_en = 0x7f070072;
			public const int pasbloque_es = 0x7f070073;
			public const int pasbloque_fr = 0x7f070074;
			public const int pasdecode_en = 0x7f070075;
			public const int pasdecode_es = 0x7f070076;
			public const int pasdecode_fr = 0x7f070077;
			public const int phrasecodeehelp_en = 0x7f070078;
			public const int phrasecodeehelp_es = 0x7f070079;
			public const int phrasecodeehelp_fr = 0x7f07007a;
			public const int plaque_en = 0x7f07007b;
			public const int plaque_es = 0x7f07007c;
			public const int plaque_fr = 0x7f07007d;
			public const int pseudodebloquer_en = 0x7f07007e;
			public const int pseudodebloquer_es = 0x7f07007f;
			public const int pseudodebloquer_fr = 0x7f070080;
			public const int pseudoinconnu_en = 0x7f070081;
			public const int pseudoinconnu_es = 0x7f070082;
			public const int pseudoinconnu_fr = 0x7f070083;
			public const int recommander_en = 0x7f070084;
			public const int recommander_es = 0x7f070085;
			public const int recommander_fr = 0x7f070086;
			public const int reglagesactivity_en = 0x7f070087;
			public const int reglagesactivity_es = 0x7f070088;
			public const int reglagesactivity_fr = 0x7f070089;
			public const int supprCompte_en = 0x7f07008a;
			public const int supprCompte_es = 0x7f07008b;
			public const int supprCompte_fr = 0x7f07008c;
			public const int textdeletecode_en = 0x7f07008d;
			public const int textdeletecode_es = 0x7f07008e;
			public const int textdeletecode_fr = 0x7f07008f;
			public const int textdeletemsg_en = 0x7f070090;
			public const int textdeletemsg_es = 0x7f070091;
			public const int textdeletemsg_fr = 0x7f070092;
			public const int titledeletecode_en = 0x7f070093;
			public const int titledeletecode_es = 0x7f070094;
			public const int titledeletecode_fr = 0x7f070095;
			public const int titledeletemsg_en = 0x7f070096;
			public const int titledeletemsg_es = 0x7f070097;
			public const int titledeletemsg_fr = 0x7f070098;
			public const int titrecarte_en = 0x7f070099;
			public const int titrecarte_es = 0x7f07009a;
			public const int titrecarte_fr = 0x7f07009b;
			public const int tittleaddacard_en = 0x7f07009c;
			public const int tittleaddacard_es = 0x7f07009d;
			public const int tittleaddacard_fr = 0x7f07009e;
			public const int venez_en = 0x7f07009f;
			public const int venez_es = 0x7f0700a0;
			public const int venez_fr = 0x7f0700a1;
			public const int yesdeletecode_en = 0x7f0700a2;
			public const int yesdeletecode_es = 0x7f0700a3;
			public const int yesdeletecode_fr = 0x7f0700a4;
			public const int yesdeletemsg_en = 0x7f0700a5;
			public const int yesdeletemsg_es = 0x7f0700a6;
			public const int yesdeletemsg_fr = 0x7f0700a7;
		}
		public partial class Style
		{
			public const int MyCustomTheme = 0x7f080000;
			public const int MyTheme = 0x7f080001;
			public const int MyTheme_Splash = 0x7f080002;
		}
	}
}
