/*
 * Runs a phone-carrier SMS subscription flow that unlocks the game, for Peru and Colombia, and
 * only when GUIAbout.appStore is TresDm. Outgoing requests go out as SMS through SMSPlugin.SendSMS
 * to shortcode or as HTTP posts, and replies come back through AndroidSMSReceived and
 * AndroidMessage. Replies end in checkRegister, which binds a generated key to this device on a
 * server and sets GUIAbout.unlocked. The coroutines share the static messageString both as
 * on-screen text and as an answer channel. After raising showConfirmation they wait one frame at a
 * time until it turns false, then treat messageString == "YES" as acceptance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public partial class GUIAbout3DM : MonoBehaviour
{
	
	#region "Variables"

	public GUIStyle CustomText;
	public GUIStyle TitleText;
	public Texture2D blackBox;

	private string theabouttext;
	private int textposition;
	private string theresult = string.Empty;
	/// <summary>
	/// Endpoint that checkRegister posts the key to; its reply is parsed into owner, date and
	/// validity fields.
	/// </summary>
	private string thesaddress = "https://www.quabetix.example/pppelmfhustyeurmnv/MSSCheck.php";
	public GUISkin skinrest;
	public GUISkin skinGrey;
	private int maxwidth;
	private int maxheight;
	/// <summary>
	/// Shared between display and dialog answers, so any method that waits on showConfirmation must
	/// read it before anything else overwrites it.
	/// </summary>
	public static string messageString = string.Empty;
	public static string AsciiChars = "                                 ! #$%&'()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[ ]^_`abcdefghijklmnopqrstuvwxyz{|}~ ";
	
	/// <summary>
	/// Set from MacFinder.getUnity5ID() just before each checkRegister call, then compared against
	/// the owner field the server returns.
	/// </summary>
	public static string themacaddress;

	// Comunicacion Telefono
	public static string gameName = "Motorbike";
	public static string gameNameURL = "Motorbike";
	public static string gameKeyword = "QUABETIX";
	/// <summary>
	/// Compared by exact, case-sensitive string in every branching method, so while it stays empty
	/// none of the carrier-specific branches match.
	/// </summary>
	public static string carrier = string.Empty;	// Claro - Tigo
	public static string country = string.Empty;
	/// <summary>
	/// Destination of every outgoing SMS, and the only sender whose messages AndroidSMSReceived
	/// processes.
	/// </summary>
	public static string shortcode = string.Empty;
	public static string celNumber = string.Empty;
	/// <summary>
	/// Phone number used as the msisdn in the Peru requests and as input to generatePassword;
	/// checkRegister stores it under the "Email" preference.
	/// </summary>
	public static string myNumber = string.Empty;
	public static string theplatform = "PRITERO";

	/// <summary>
	/// Set true by a coroutine to open a yes/no prompt; that coroutine stays suspended until it
	/// turns false.
	/// </summary>
	private bool showConfirmation = false;
	private bool smsError = false;
	private bool showOK = false;
	private bool showNumberInput = false;
	/// <summary>
	/// True while the Peru PIN loop should keep prompting; PeruSubscription2 polls it and proceeds
	/// only once it is true.
	/// </summary>
	private bool optin = false;
	/// <summary>
	/// Filled by parsing an incoming PIN SMS and sent unchanged in the Peru PIN request.
	/// </summary>
	private string pin = string.Empty;
	/// <summary>
	/// Appended to the "not registered" message only when country is Peru.
	/// </summary>
	private string extraMssg = string.Empty;
	
	#endregion

	#region "Start Update" 
	public virtual void Start ()
	{
		// For any other store the component disables itself, so Update does not run.
		if (GUIAbout.appStore == AppStore.TresDm){
			messageString = string.Empty;
		
			if (Application.platform == RuntimePlatform.Android) {
			}
		}
		else enabled=false;
		
		showOK = false;
	}

	public virtual void Update ()
	{
        // GetKeyDown fires only on the frame L is pressed, while GetKey checks that either command
        // key is held at that moment; together they clear the unlock and the koins count.
        if (Input.GetKeyDown("l")) {
            if (Input.GetKey ("left cmd")||Input.GetKey ("right cmd")) {
                GUIAbout.unlocked = false;
                GUIAbout.koins = 0;
            }
        }
	}
	#endregion
	
	#region "General"
	/// <summary>
	/// Expects "sender|body"; without a '|' the split yields one element and reading lines[1]
	/// throws.
	/// </summary>
	public virtual IEnumerator AndroidSMSReceived(string message){
		Debug.Log("SMS Received: "+message);
		string[] lines=message.Split("|"[0]);
		var sender=lines[0];
		var smsMessage=lines[1];

		if (sender!=shortcode){
			Debug.Log("Message does not come from PRITERO");
			yield break;
		}

		// Peru messages are matched against the whole message, sender included, and this branch
		// always returns, so Peru never reaches the INVALID or signature checks below.
		if (country=="Peru"){
			if (message.Contains("actualmente ya se encuentra suscrito")){
				messageString="Actualmente estas suscrito a este mismo servicio. Por favor oprime el boton de VALIDAR para activar tu suscripción.";
				showOK=true;
				yield break;
			}
			
			if (message.Contains("Estimado cliente, por favor utilice el PIN")){
				// Example: "...utilice el PIN 4821 para..." becomes "PIN 4821 para..." after
				// Substring, and splitting on spaces puts "4821" at index 1.
				var substemp1=message.Substring(message.IndexOf("PIN"));
				var data1=substemp1.Split(" "[0]);
				pin=data1[1];
			}
			
			if (message.Contains("Bienvenido a Juegos QUABETIX")){
				// Without a known number the key cannot be generated, so the number input is shown
				// instead.
				if (myNumber!=string.Empty){
					var substemp=generatePassword(myNumber,"Subscription");
					themacaddress=MacFinder.getUnity5ID();
					StartCoroutine(checkRegister(substemp));
				}
				else{
					messageString=" ";
					showNumberInput=true;
				}
			}
			yield break;
		}

		if (message.Contains("INVALID")){
			messageString="Ticket inactivo. \nPara comenzar a jugar, debes tener saldo en tu celular. \nRevisa e inténtalo de nuevo";
			showOK=true;
			yield break;
		}

		// Validation messages are "signature;date;id". Fewer than three fields means the body is
		// not a validation message.
		var data=smsMessage.Split(";"[0]);

		if (carrier=="Claro" && smsMessage.Contains("Solicitaste la suscripcion al servicio GAMES") && smsMessage.Contains("responda este mensaje con la palabra ACEPTO")){
			StartCoroutine(DobleOptinClaroCol());
			yield break;
		}

		if (carrier=="Tigo" && smsMessage.Contains("Bienvenido al servicio Games")){
			messageString=" ";
			showNumberInput=true;
			yield break;
		}

		if (data.Length<3){
			Debug.Log("This is not a validation message");
		}
		else{
		    var md5sig=data[0];
			var date=data[1];
			var newemailadd=data[2];
			var substemp1=generatePassword(newemailadd,"Subscription");
			// The expected signature is Md5Sum of the key generated from the id plus a fixed
			// suffix. It must equal data[0] as an exact string match.
			var md5summ = Md5.Md5Sum (substemp1 + "SMS_SALT_PLACEHOLDER");

			if (md5sig==md5summ){
				// A literal "Expired" in the date field marks a lapsed subscription even when the
				// signature is valid.
				if (date=="Expired"){
					messageString="Oops! Tu suscripción expiró. \nRevisa tu saldo e intenta de nuevo \npara tener la mejor diversión! ";
					showOK=true;
				}
				else{
					PlayerPrefs.SetString ("Email", newemailadd);
					PlayerPrefs.SetString ("KeyCode", substemp1);
					PlayerPrefs.Save();
					print ("SMS UNLOCKED!");
					messageString="Felicitaciones! Tu suscripción ha sido validada. Oprime la pestaña Juego y que comience la diversión.";
					// Waits one frame after setting the success text and before unlocking and
					// loading the Game scene.
					yield return null;
					GUIAbout.unlocked=true;
					GUIAbout.expiration=date;
					Application.LoadLevel("Game");
				}
			}
			else{
				print ("SMS WRONG KEY!");
				messageString="Hubo un problema con la validación de la suscripción.\nPor favor intenta nuevamente.";
				showOK=true;
			}
		}
	}

	/// <summary>
	/// Only results containing "Error" change the UI; any other result is just logged.
	/// </summary>
	public virtual void AndroidMessage(string result){
		print ("SMS result: "+result);
		if (result.Contains("Error")){
			if (result.Contains("Generic Failure")) result="Por favor intenta nuevamente.";
			messageString="Hubo un error durante el envío del mensaje de compra.\n"+result;
			smsError=true;
			showOK=true;
		}
	}
	
	public virtual IEnumerator CancelPurchase(){
		showConfirmation=true;

		if (carrier=="Claro" && country=="Peru") messageString="Estas seguro que deseas cancelar tu suscripción diaria a quabeTix?";
		else messageString=" Estas seguro que deseas cancelar tu suscripción diaria a la comunidad Gamer?";
		
		while (showConfirmation){
			yield return null;	
		}
		
		// A declined prompt leaves messageString as something other than "YES" and simply clears
		// it.
		if (messageString=="YES"){
			messageString=string.Empty;
			if (Application.platform == RuntimePlatform.Android) {
				StartCoroutine(Salir1());
				// For one of the carriers, Salir2 follows with a second opt-out carrying the _SAT
				// suffix.
				if (carrier=="Tigo") StartCoroutine(Salir2());
			}
		}
		else{
			messageString=string.Empty;
		}
	}
	
	/// <summary>
	/// Waits two frames before sending. The message form depends on carrier and country: the bare
	/// word, the word with the keyword appended directly, or the keyword after a space. Any other
	/// combination sends nothing.
	/// </summary>
	public virtual IEnumerator Salir1(){
		yield return null;
		yield return null;
		if (carrier=="Claro" && country=="Peru") SMSPlugin.SendSMS(shortcode,"SALIR");
		if (carrier=="Claro" && country=="Colombia") SMSPlugin.SendSMS(shortcode,"SALIR"+gameKeyword);
		if (carrier=="Tigo" && country=="Colombia") SMSPlugin.SendSMS(shortcode,"SALIR "+gameKeyword);
	}
	
	public virtual IEnumerator Salir2(){
		yield return null;
		yield return null;
		// WaitForSeconds(5*Time.deltaTime) lasts about five frames at the current rate, e.g. 5 ×
		// 0.0167 ≈ 0.083 s at 60 fps, which lands after Salir1's two-frame wait.
		yield return new WaitForSeconds(5*Time.deltaTime);
		SMSPlugin.SendSMS(shortcode,"SALIR "+gameKeyword+"_SAT");
	}
	
	public virtual void ValidateSubscription(){
		if (carrier=="Claro" && country=="Peru") 
            messageString="En pocos segundos tu suscripción será validada. \nPor favor no cambies de pantalla ni salgas del juego.";
		else 
            messageString="Espera! Estamos calentando motores. Por favor no salgas del juego ni cambies de pantalla, en segundos comenzara la diversión.";
		if (Application.platform == RuntimePlatform.Android) 
        {
                // The two carrier/country cases differ only in word order: "VALIDATE keyword id"
                // versus "keyword VALIDATE id".
                if (carrier == "Claro" && country == "Colombia") 
                SMSPlugin.SendSMS(shortcode, "VALIDATE " + gameKeyword + " " + MacFinder.getUnity5ID());
                else 
                SMSPlugin.SendSMS(shortcode, gameKeyword + " VALIDATE " + MacFinder.getUnity5ID());
		}
	}

	/// <summary>
	/// Acts only for Colombia and sends the bare keyword, which starts a new subscription by SMS.
	/// </summary>
	public virtual void NewSubscription(){
		if (country=="Colombia"){
            messageString="Espera! Estamos calentando motores. Por favor no salgas del juego ni cambies de pantalla, en segundos comenzara la diversión.";
        if (Application.platform == RuntimePlatform.Android) SMSPlugin.SendSMS(shortcode,gameKeyword);
    }
	}
	
	/// <summary>
	/// Started from AndroidSMSReceived when the carrier's double opt-in SMS arrives. On YES it
	/// replies ACEPTO and opens the number input.
	/// </summary>
	public virtual IEnumerator DobleOptinClaroCol(){
		showConfirmation=true;
		
		messageString="Solicitaste la suscripción al servicio GAMES. Aceptas esta suscripción?";
		
		while (showConfirmation){
			yield return null;	
		}

		if (messageString=="YES"){
			messageString="Espera! Estamos calentando motores. Por favor no salgas del juego ni cambies de pantalla, en segundos comenzara la diversión.";
			messageString=" ";
			showNumberInput=true;
			SMSPlugin.SendSMS(shortcode,"ACEPTO");
		}
		else{
			messageString=string.Empty;
		}
	}
	#endregion

	#region "Peru"

	/// <summary>
	/// Runs two HTTP steps: a subscription request that returns a transId, then PIN requests that
	/// reuse that transId and the same pass hash.
	/// </summary>
	public virtual IEnumerator PeruSubscription(){
		showConfirmation=true;
		optin=false;
		messageString="Estas a punto de ser parte de la mejor diversión, si deseas activar tu ticketpass a quabeTix ingresa tu número de celular para continuar con la suscripción. \n\n\n\n\n\n\nAl oprimir SUSCRIBIRME, quedarás suscrito a quabeTix en donde podrás descargar los mejores juegos para tu celular. Costo diario S./ 1,98 IGV INC. Exclusivo Usuarios Móviles CLARO.\n\nServicio ofrecido por Empresa Ejemplo Digital S.R.L. Claro no es responsable por los contenidos ofrecidos por Empresa Ejemplo Digital S.R.L.";
		
		while (showConfirmation){
			yield return null;	
		}
		
		if (messageString=="YES"){
			messageString="Por favor no cambies de pantalla ni salgas del juego. \n\nEn pocos segundos, tu suscripción será validada. \n\nIngresa el PIN que recibirás en tu cel.";
			showConfirmation=false;

			yield return null;

			// The pass field is Md5Sum of the phone number plus a fixed suffix, computed once and
			// sent in both requests.
			var hash = Md5.Md5Sum (myNumber + "API_PASS_PLACEHOLDER");
			var postURL = "http://anubis.pritero.example/apps/partners/api_quabeTix/pe/api.php";
			var jsonString="{\"msisdn\":\""+myNumber+"\",\"service\":\"quabetix\",\"method\":\"subscription\",\"pass\":\""+hash+"\"}";
			var encoding = new System.Text.UTF8Encoding ();
			var postHeader = new Dictionary<string,string>();
			postHeader["Content-Type"] = "text/json";
			var request = new WWW (postURL,encoding.GetBytes(jsonString),postHeader);
			yield return request;

			// WWW reports a network failure through a non-null error, and that path ends the flow
			// with a retry message.
			if (request.error!=null) {
				Debug.Log ("Error: "+request.error);
				messageString="Por favor conéctate a Internet e intenta nuevamente.";
				showOK=true;
			} else {
				// Success is detected by substring, and only then is the body decoded as JSON to
				// read transId.
				if (request.data.Contains("Process Successful")){
					var data = (Dictionary<string,System.Object>) Unibill.Impl.MiniJSON.jsonDecode (request.data);
 					var transId=(string) data["transId"]; 
					
					optin=true;
					
					messageString="Felicidades, estas a punto de activar tu suscripción a quabeTix. Ingresa el PIN de seguridad y oprime el botón ACEPTAR. Costo diario S/1.98 IGV INC.\n\n\n\n\n\n\n\nServicio ofrecido por Empresa Ejemplo Digital S.R.L. Claro no es responsable por los contenidos ofrecidos por Empresa Ejemplo Digital S.R.L.";
					// Each pass reopens the prompt and waits for an answer. The loop ends when
					// optin turns false, through success, a network error, a non-PIN failure or a
					// decline. "User PIN validation Failed" sets optin back to true so the prompt
					// reappears with the mismatch message.
					while (optin){
						showConfirmation=true;
						while (showConfirmation){
							yield return null;	
						}
						if (messageString=="YES"){
							messageString=string.Empty;

							jsonString="{\"msisdn\":\""+myNumber+"\",\"transId\":\""+transId+"\",\"pin\":\""+pin+"\",\"method\":\"pin\",\"pass\":\""+hash+"\"}";
							encoding = new System.Text.UTF8Encoding ();
							postHeader = new Dictionary<string,string>();
							postHeader["Content-Type"] = "text/json";
							request = new WWW (postURL,encoding.GetBytes(jsonString),postHeader);
							yield return request;
							
							if (request.error!=null) {
								Debug.Log ("Error: "+request.error);
								messageString="Por favor conéctate a Internet e intenta nuevamente.";
								showOK=true;
								optin=false;
								yield break;
							} else {
								if (request.data.Contains("Process Successful")){
									messageString=" ";
									optin=false;
									extraMssg="\n\nPor favor espera mientras validamos tu suscripción.\n\nSi no tienes saldo, debes recargar tu teléfono para empezar.";
									messageString="Validando tu suscripción. Por favor espera...";
									// WaitForSeconds counts scaled time, so waiting timeScale
									// scaled seconds comes to about one real second at any nonzero
									// scale, e.g. 0.5 s at timeScale 0.5.
									yield return new WaitForSeconds(1*Time.timeScale);
									var substemp=generatePassword(myNumber,"Subscription");
									themacaddress=MacFinder.getUnity5ID();
									StartCoroutine(checkRegister(substemp));
								}else{
									messageString="Hubo un problema en el proceso de suscripción. Por favor espera unos segundos e intenta nuevamente.";
									showOK=true;
									optin=false;
									
									// An already-subscribed reply still goes on to checkRegister,
									// as the success path does.
									if (request.data.Contains("DUPLICATE SUBSCRIPTION REQUEST")){
										messageString="Estimado cliente, actualmente ya se encuentra suscrito a este mismo servicio. Por favor espere mientras se valida la suscripción.";
										yield return new WaitForSeconds(1*Time.timeScale);
										var substemp1=generatePassword(myNumber,"Subscription");
										themacaddress=MacFinder.getUnity5ID();
										StartCoroutine(checkRegister(substemp1));
									}
									
									if (request.data.Contains("User PIN validation Failed")){
										messageString="El PIN que has ingresado no coincide con el de tu teléfono. Por favor verifica e intenta de nuevo.";
										optin=true;
									}
								}
							}
						}
						else{
							messageString=string.Empty;
							optin=false;
						}
					}
				}
				else{
					messageString="Hubo un problema en el proceso de suscripción. Por favor espera unos segundos e intenta nuevamente.";
					showOK=true;
				}
			}
		}
		else{
			messageString=string.Empty;
		}
	}
		
	/// <summary>
	/// Polls optin every frame; in the code here only PeruSubscription sets it true, after its
	/// first request succeeds or a PIN fails. The accept prompt that follows sends ACEPTO by SMS.
	/// </summary>
	public virtual IEnumerator PeruSubscription2(){
		while (optin==false){
			yield return null;
		}
		
		messageString="Felicidades, estas a punto de activar tu suscripción a quabeTix, oprime el botón ACEPTO. Costo: S/1.98 x SMS recibido, 1 SMS c/día. Oprime ACEPTO.\n\n\n\n\n\n\n\nServicio ofrecido por Empresa Ejemplo Digital S.R.L. Claro no es responsable por los contenidos ofrecidos por Empresa Ejemplo Digital S.R.L.";
		showConfirmation=true;
		
		while (showConfirmation){
			yield return null;	
		}
		
		if (messageString=="YES"){
			messageString="En pocos segundos tu suscripción será procesada. \nPor favor no cambies de pantalla ni salgas del juego.";
			showConfirmation=false;
			if (Application.platform == RuntimePlatform.Android) SMSPlugin.SendSMS(shortcode,"ACEPTO");
		}
		else{
			messageString=string.Empty;
		}
	}	
	#endregion
	
	#region "Functions"
	/// <summary>
	/// Posts the key to the check endpoint and branches on the returned owner: empty means not
	/// registered, another id means owned elsewhere, "Unassigned" triggers registration, and this
	/// device's id unlocks.
	/// </summary>
	public virtual IEnumerator checkRegister(string keycodeString){
		string tempdate = null;
		string validity = null;
		showNumberInput=false;
		
		var subsform = new WWWForm();
		subsform.AddField("id",("null"));
		subsform.AddField("Key",(keycodeString));
		var macaddress_post = new WWW(thesaddress,subsform);
		yield return macaddress_post;
		// On a network error theresult becomes "Error", which none of the later checks match, so
		// only this message is shown.
		if (!string.IsNullOrEmpty(macaddress_post.error)){
			messageString="Por favor conectate a internet e intenta nuevamente.";
			theresult="Error";
			showNumberInput=true;
			showOK=true;
		}
		else{
			theresult=macaddress_post.text;

			if(theresult!=null && theresult!=string.Empty){
				// Example reply "<br>ABC<br>D<br>VALID" becomes ">ABC>D>VALID" and splits into "",
				// "ABC", "D", "VALID": owner ABC, date D, validity VALID. Fewer than four fields
				// would throw on indexing.
				theresult=theresult.Replace("<br", string.Empty);
				var subslines = theresult.Split(">"[0]);
				theresult=subslines[1];

				tempdate = subslines[2];
				validity = subslines[3];
			}
		}

		// Reached only if the reply text itself was null, since an empty text leaves theresult
		// empty.
		if (theresult==null){
			messageString="Por favor espera un segundo e intenta nuevamente.";
			showNumberInput=true;
			showOK=true;
			yield break;					
		}
		
		if (theresult==string.Empty){
			messageString="Esta licencia no esta registrada como una compra previa.";
			if (country=="Peru") messageString+=extraMssg;
			showOK=true;
			yield break;
		}
		else if (theresult!="Error" && theresult!=null && theresult!= themacaddress && theresult!=MacFinder.getUnity5ID() && theresult!=string.Empty && theresult!="Unassigned"){
			messageString="Otro dispositivo esta registrado con esta licencia.";
			showOK=true;
			yield break;
		}
		
		if (validity=="EXPIRED"){
			messageString="Tu suscripción ha expirado. Puedes suscribirte nuevamente.";
			showOK=true;
			yield break;
		}
		
		// Registers this device by posting the platform, key and the getUnity5ID value. Any reply
		// without a network error counts as success and unlocks.
		if (theresult=="Unassigned"){
			var myform = new WWWForm();
			myform.AddField("id",("null"));
			myform.AddField("OS",(theplatform));
			myform.AddField("Key",(keycodeString));
			myform.AddField("MAC",(MacFinder.getUnity5ID()));
			var registration_post = new WWW("http://www.quabetix.example/pppelmfhustyeurmnv/MSSMod.php",myform);
			yield return registration_post;
			if (!string.IsNullOrEmpty(registration_post.error)){
				messageString="AboutInternetFinish";
				theresult="Error";
			}
			else theresult=registration_post.text;
			
			if (theresult!="Error"){
				GUIAbout.unlocked=true;
				GUIAbout.expiration=tempdate;
				PlayerPrefs.SetString ("Email", myNumber);
				PlayerPrefs.SetString ("KeyCode", keycodeString);
				PlayerPrefs.Save();
				messageString=string.Empty;
			}
		}
		
		// An owner equal to this device's id unlocks and saves the number and key in PlayerPrefs,
		// so they can be read back later.
		if (theresult==themacaddress || theresult==MacFinder.getUnity5ID()){
			GUIAbout.unlocked=true;
			GUIAbout.expiration=tempdate;
			PlayerPrefs.SetString ("Email", myNumber);
			PlayerPrefs.SetString ("KeyCode", keycodeString);
			PlayerPrefs.Save();
			messageString=string.Empty;
		}
	}
	
	#endregion

	public virtual void Main(){}
		
}
