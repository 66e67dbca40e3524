[assembly: Android.Runtime.ResourceDesigner("android_activate.Resource", IsApplication=true)]

namespace android_activate
{
	[System.CodeDom.Compiler.GeneratedCode("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public partial class Resource
	{
		public partial class Drawable
		{
			public const int CareHome_Highlighted_R3_2015 = 2130837504;
			public const int CareHome_UnHighlighted_R3_2015 = 2130837505;
			public const int OwnHome_Highlighted_2015 = 2130837506;
			public const int OwnHome_UnHighlighted_2015 = 2130837507;
			public const int icon = 2130837508;
		}
		public partial class Id
		{
			public const int Selected = 2131034112;
			public const int Webby = 2131034113;
			public const int bottomtext = 2131034114;
			public const int btnActivate = 2131034115;
			public const int btnSubmitCode = 2131034116;
			public const int btnactivate = 2131034117;
			public const int btnchoose = 2131034118;
			public const int buttonScanCustomView = 2131034119;
			public const int clickit = 2131034120;
			public const int clicktext = 2131034121;
			public const int deldate = 2131034122;
			public const int fragment_container = 2131034123;
			public const int hartmanInfo = 2131034124;
			public const int header = 2131034125;
			public const int homelist = 2131034126;
			public const int imgCareHome = 2131034127;
			public const int imgOwnHome = 2131034128;
			public const int label1 = 2131034129;
			public const int label2 = 2131034130;
			public const int label3 = 2131034131;
			public const int linearLayout3 = 2131034132;
			public const int loclicked = 2131034133;
			public const int login = 2131034134;
			public const int name = 2131034135;
			public const int ohbuttonKL = 2131034136;
			public const int ohchid = 2131034137;
			public const int ohlogin = 2131034138;
			public const int ohpasscode = 2131034139;
			public const int ohpickd = 2131034140;
			public const int ohpickd2 = 2131034141;
			public const int ohpickd3 = 2131034142;
			public const int postcode = 2131034143;
			public const int privpol1 = 2131034144;
			public const int proceed = 2131034145;
			public const int spinner2 = 2131034146;
			public const int spinnerText = 2131034147;
			public const int tbdatetext = 2131034148;
			public const int tbnametext = 2131034149;
			public const int textView3 = 2131034150;
			public const int tic = 2131034151;
			public const int timeSelect = 2131034152;
			public const int toolbar = 2131034153;
			public const int toptext = 2131034154;
			public const int tvHome = 2131034155;
			public const int tvMess1 = 2131034156;
			public const int tvMessagetitle = 2131034157;
			public const int tvcodevia = 2131034158;
			public const int tvlogon = 2131034159;
			public const int txtCode = 2131034160;
			public const int txtPhone = 2131034161;
			public const int txtEmail = 2131034162;
			public const int btnSendSms = 2131034163;
			public const int btnSendEmail = 2131034164;
			public const int tvNextdel = 2131034165;
		}
		public partial class Layout
		{
			public const int androidlogon = 2130903040;
			public const int carehome = 2130903041;
			public const int error_screen = 2130903042;
			public const int ErrorScreen = 2130903043;
			public const int instruction_screen = 2130903044;
			public const int listITEM = 2130903045;
			public const int ListTitle = 2130903046;
			public const int Main = 2130903047;
			public const int marketing = 2130903048;
			public const int own_home_activate = 2130903049;
			public const int requestcode = 2130903050;
			public const int smsEmail = 2130903051;
			public const int spinner_item = 2130903052;
			public const int SpinnerCell = 2130903053;
			public const int thankyou_screen = 2130903054;
			public const int trust = 2130903055;
		}
	}
}
