namespace CALNETEC.Login
{
	/// <summary>
	/// Ergebnis der Prüfung, ob das Login selbst neu ausgeliefert werden muss.
	/// </summary>
	public enum LoginDeliveryStatus
	{
		ErrorAtDelivery,
		NoDeliveyNeeded,
		DeliveryNeeded,
		/// <summary>
		/// Das neue Login wurde ausgeliefert und der CopyHook gestartet: dieses Login beendet sich.
		/// </summary>
		RestartNeeded,
		CopyHookHasAlreadyTriedToDeliver
	}
}
