namespace PelviRel.DocuShare
{
	/// <summary>
	/// Simulated DocuShare server for DestFakeDocuShare: it accepts any log on with a user name.
	/// </summary>
	internal class FakeServer
	{
		internal string DocuShareAddress;
		internal string UserName;
		internal string Password;
		internal string Domain;
		internal uint Options;

		/// <summary>Returns 0 on success, 1 when no user name is given.</summary>
		internal int Logon()
		{
			return string.IsNullOrEmpty(UserName) ? 1 : 0;
		}

		internal void Logoff()
		{
		}
	}
}
