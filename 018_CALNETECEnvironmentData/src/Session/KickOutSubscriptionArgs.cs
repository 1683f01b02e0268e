using CALNETEC.Common;
using CALNETEC.Subscriptions;
using System;

namespace CALNETEC.Environment.Data.Session
{
   /// <summary>
   /// Arguments für Subscription "KickOut" (einen Client zum Logout auffordern)
   /// </summary>
   public class KickOutSubscriptionArgs
   {
      #region Subscription Namen some parameter methods

      public const string KickOutSubscriptionName = "KickOut";
      public const string KickOutPreventionSubscriptionName = "PreventKickOut";

      /// <summary>
      /// Wenn es sich bei den übergebenen Args um eine KickOut-Subscription handelt,
      /// werden die Paramter dieses Typs zurückgegeben. Wenn nicht, wird null zurückgegeben.
      /// </summary>
      /// <param name="yArgs"></param>
      /// <returns></returns>
      public static KickOutSubscriptionArgs ExtractFromSubscriptionArgs(SubscriptionActivationArgs yArgs)
      {
         // Matching is by subscription name only; parameters of any other subscription, including
         // PreventKickOut, yield null.
         if (yArgs.Name != KickOutSubscriptionName)
            return null;

         var args = new KickOutSubscriptionArgs();
         args.LoadFromSubscriptionActivationArgs(yArgs);

         return args;
      }


      public static SubscriptionActivationArgs WriteToSubscriptionArgs(KickOutSubscriptionArgs yArgs)
      {
         // The name passed here is what ExtractFromSubscriptionArgs checks, so both must keep
         // using KickOutSubscriptionName.
         var args = new SubscriptionActivationArgs(KickOutSubscriptionName);

         yArgs.WriteToSubscriptionActivationArgs(args);

         return args;
      }

      #endregion




      #region Properties 

      /// <summary>
      /// Zwingend notwendig für KickOut-Client-Subscription
      /// </summary>
      private Guid _sessionID = Guid.Empty;

      /// <summary>
      /// Zwingend notwendig für KickOut-Client-Subscription
      /// </summary>
      private Guid _mandantID = Guid.Empty;

      /// <summary>
      /// Die Message zum Anzeigen im Client.
      /// </summary>
      private string _message = "";

      /// <summary>
      /// Die Verzögerung, mit der die Subscription an den Client geschickt wird.
      /// </summary>
      private TimeSpan _delay = TimeSpan.FromMinutes(1);


      /// <summary>
      /// Zwingend notwendig für KickOut-Client-Subscription
      /// </summary>
      public Guid MandantID
      {
         get { return _mandantID; }
         set { _mandantID = value; }
      }

      /// <summary>
      /// Die Message zum Anzeigen im Client.
      /// </summary>
      public string Message
      {
         get { return _message; }
         set { _message = value; }
      }

      /// <summary>
      /// Die Verzögerung, mit der die Subscription an den Client geschickt wird.
      /// </summary>
      public TimeSpan Delay
      {
         get { return _delay; }
         set { _delay = value; }
      }

      #endregion


      #region Cast methods

      public KickOutSubscriptionArgs()
      {
      }


      /// <summary>
      /// Zwingend notwendig für KickOut-Client-Subscription
      /// </summary>
      public Guid SessionID
      {
         get { return _sessionID; }
         set { _sessionID = value; }
      }


      /// <summary>
      /// Missing keys fall back to Guid.Empty, an empty message and zero delay, so a loaded object
      /// never carries null.
      /// </summary>
      public void LoadFromSubscriptionActivationArgs(SubscriptionActivationArgs yArgs)
      {
         _sessionID = yArgs.GetParameter("SessionID", Guid.Empty);
         _mandantID = yArgs.GetParameter("MandantID", Guid.Empty);
         _message = yArgs.GetParameter("Message", "");
         // The delay travels as fractional seconds, e.g. 5 minutes becomes 300.0 and reads back as
         // the same TimeSpan.
         _delay = TimeSpan.FromSeconds(yArgs.GetParameter("DelaySeconds", 0.0));
      }


      /// <summary>
      /// Key names here must match those in LoadFromSubscriptionActivationArgs exactly, or the
      /// receiver silently gets the defaults.
      /// </summary>
      public void WriteToSubscriptionActivationArgs(SubscriptionActivationArgs yArgs)
      {
         yArgs.SetParameter("SessionID", _sessionID);
         yArgs.SetParameter("MandantID", _mandantID);
         yArgs.SetParameter("Message", _message);
         yArgs.SetParameter("DelaySeconds", _delay.TotalSeconds);
      }
      #endregion
   }
}
