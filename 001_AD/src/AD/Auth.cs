using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Security.Principal;
namespace Auth
{
	using System.DirectoryServices;

	/// <summary>
	/// Shows the current Windows account's directory data, then reads one attribute from the ADAM
	/// object whose GUID is kept in that account's comment attribute.
	/// </summary>
	public class WebForm1 : System.Web.UI.Page
	{

		protected System.Web.UI.WebControls.Label UserID;
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.Label Status;
		protected System.Web.UI.WebControls.Label Label3;
		protected System.Web.UI.WebControls.Label ADAMGuid;
		protected System.Web.UI.WebControls.Label Label4;
		protected System.Web.UI.WebControls.Label Label5;
		protected System.Web.UI.WebControls.Label ADPath;
		protected System.Web.UI.WebControls.Label UPN;
		protected System.Web.UI.WebControls.Label ADAMData;
		protected System.Web.UI.WebControls.Label Label1;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// This sample illiustrates how to authenticate against ADAM via a Windows account.  
			ADAMData.BackColor = ADAMGuid.BackColor = 
				UPN.BackColor = ADPath.BackColor = UserID.BackColor = Color.Yellow;

			// Retrieve information about the user.
			WindowsIdentity wi = WindowsIdentity.GetCurrent();
			UserID.Text = wi.Name;

			// Get the user's objectGUID and save that to a new session variable...
			DirectoryEntry UserEntry = null;
			try
			{
				// Get the current Windows account
				string FullName = wi.Name;

				// Get just the account name not including the domain...
				string UserName = FullName.Substring(FullName.IndexOf(@"\")+1);
		
				// Use the account name to search AD.
				string LDAPFilter = "(samAccountName=" + EscapeLdapFilter(UserName) + ")";
				// A DirectoryEntry with no path binds to the default domain of the current
				// context.
				DirectorySearcher AD =  new DirectorySearcher(new DirectoryEntry(), LDAPFilter);
				// FindOne returns null when nothing matches, so the next line throws and the catch
				// reports it.
				SearchResult Result = AD.FindOne();
				
				// The search was successfull
				UserEntry = Result.GetDirectoryEntry();
				// canonicalName is a constructed attribute and is only returned when it is named
				// explicitly.
				UserEntry.RefreshCache(new string[]{"canonicalName", "comment", "userPrincipalName"});
				ADPath.Text = UserEntry.Properties["canonicalName"].Value.ToString();
				if(UserEntry.Properties["userPrincipalName"].Value != null)
					UPN.Text = UserEntry.Properties["userPrincipalName"].Value.ToString();
			}
			catch (Exception er)
			{
				Status.Text = er.Message;
				// Returning here is required, because UserEntry may still be null.
				return;
			}

			// Get the AD comment attribute.  It contains a string version of the objectGUID.
			if(UserEntry.Properties["comment"].Value == null) return;
			DirectoryEntry AdamAccount = null;
			// Errors here do not return, so the block below still runs and its message replaces
			// this one.
			try
			{
				string Comment = UserEntry.Properties["comment"].Value.ToString();
				
				// Now construct an LDAP query using this GUID.  The direct method for binding to
				// an object by GUID is:
				// LDAP://GUID=57ea0a70e1cce44399681731ce18c7a8,DC=mycompany,DC=com
				// Because the user could be in a different domain, this method will work as long
				// as the GUID can be found in AD.

				// The GUID within a query string needs to be in the format for the IAdsPathName called IID:

				//	- Opening left angle-bracket ( < ) 
				//	- The literal prefix GUID= 
				//	- The octet stream of 16 bytes, represented in string format 
				//		(for example, "aa268eec282ad211bc2100c04f8eedf8"). 
				//		It is  illegal to surround these 32 characters with single, double, 
				//		or any other quote characters as done in common SQL statements. 
				//	- A single forward slash ( / ) to separate the ADsPath from the GUID
				//	- The bind path (for example, LDAP://your_server_name or WinNT://your_server_name) 
				//	- Closing right angle-bracket ( > ) 

				// The built-in argument to deal with a string guid is 
				// ADsPathName.cs.ADSPROPERTY_CANONICAL_GUID_STRING_VALUE
				
				string LDAPQuery = "LDAP://localhost:1026/" + "<GUID=" + Comment + ">";
				// This shows the comment's length, not the GUID. A 16-byte GUID in hex is 32
				// characters.
				ADAMGuid.Text = Comment.Length.ToString();

				// Perform the bind to the object using the ADsPath...
				AdamAccount = new DirectoryEntry(LDAPQuery);
				// The constructor does not contact the server, so binding errors surface here.
				AdamAccount.RefreshCache();
			}
			catch (Exception er)
			{
				Status.Text = er.Message;
			}

			try
			{
				// Once the binding to the GUID was successfull, retrive the  
				//application attribute from ADAM.
				string AttributeName = "YourAttributeHere";
				ADAMData.Text = AdamAccount.Properties[AttributeName].Value.ToString();
			}
			catch (Exception er)
			{
				Status.Text = er.Message;
			}
		}

		// Escapes the characters that have a special meaning in an LDAP search filter.
		private static string EscapeLdapFilter(string Value)
		{
			if(Value == null) return Value;
			StringBuilder Escaped = new StringBuilder();
			// Each character is mapped once, so the backslashes added by escapes are never escaped
			// again. For example, "a*b" becomes "a\2ab".
			foreach(char c in Value)
			{
				switch(c)
				{
					case '\\': Escaped.Append(@"\5c"); break;
					case '*': Escaped.Append(@"\2a"); break;
					case '(': Escaped.Append(@"\28"); break;
					case ')': Escaped.Append(@"\29"); break;
					case '\0': Escaped.Append(@"\00"); break;
					default: Escaped.Append(c); break;
				}
			}
			return Escaped.ToString();
		}

		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
