using System;
using System.Configuration;
using CALNETEC.Common;


namespace CALNETEC.Subscriptions
{
   /// <summary>Debug-Logging für das Subscriptions-System.</summary>
   ///
   /// <remarks>Logging kann über App-Settings aktiviert werden:
   ///
   ///          &lt;add key="SubscriptionLogIEnabled" value="True" /&gt;
   ///          &lt;add key="SubscriptionLogPEnabled" value="True" /&gt;
   ///
   ///          Es besteht außerdem die Möglichkeit, Logging per Code-Property anzuschalten:
   ///
   ///          <code>
   ///            CALNETEC.Subscriptions.SubsDebugLogI.DoLogging = true;
   ///            CALNETEC.Subscriptions.SubsDebugLogP.DoLogging = true;
   ///          </code>
   /// </remarks>
   internal static class SubsDebugLog
   {
      /// <summary>
      /// Keys looked up in appSettings; they must match the config entries exactly, case included.
      /// </summary>
      public const string APPSETTING_SubscriptionLogIEnabled = "SubscriptionLogIEnabled";
      public const string APPSETTING_SubscriptionLogPEnabled = "SubscriptionLogPEnabled";


      /// <summary>
      /// Runs once, on the first call to Initialize from any wrapper's static constructor. Its
      /// reads of SubsDebugLogI and SubsDebugLogP may start their static constructors, whose own
      /// Initialize call then returns at once because this constructor is already running on the
      /// same thread.
      /// </summary>
      static SubsDebugLog()
      {
         // AppSetting "SubscriptionLogIEnabled".
         try
         {
            // AppSettings yields null when the key is absent, which selects the "nicht vorhanden"
            // branch and leaves the switch unchanged.
            string subscriptionLogIParam = ConfigurationManager.AppSettings
                                            [APPSETTING_SubscriptionLogIEnabled];
            if (null == subscriptionLogIParam) DebugLogI.WriteLine($"Appsetting \"{APPSETTING_SubscriptionLogIEnabled}\" nicht vorhanden, SubsDebugLogI.DoLogging={SubsDebugLogI.DoLogging}");
            else
            {
               DebugLogI.WriteLine($"Appsetting \"{APPSETTING_SubscriptionLogIEnabled}\" gefunden, Wert \"{subscriptionLogIParam}\".");
               // The current switch value is passed with the setting string. The result is cast to
               // bool, so a non-bool result throws and the catch below keeps the previous value.
               SubsDebugLogI.DoLogging = (bool)XmlHelper.ConvertStringToDataType(subscriptionLogIParam, SubsDebugLogI.DoLogging);
               DebugLogI.WriteLine($"Appsetting \"{APPSETTING_SubscriptionLogIEnabled}\" interpretiert, SubsDebugLogI.DoLogging={SubsDebugLogI.DoLogging}");
            }
         }
         catch
         {
            // Dann keine Änderung, Logging bleibt aus.
         }

         // AppSetting "SubscriptionLogPEnabled".
         try
         {
            string subscriptionLogPParam = ConfigurationManager.AppSettings
                                              [APPSETTING_SubscriptionLogPEnabled];
            if (null == subscriptionLogPParam) DebugLogI.WriteLine($"Appsetting \"{APPSETTING_SubscriptionLogPEnabled}\" nicht vorhanden, SubsDebugLogP.DoLogging={SubsDebugLogP.DoLogging}");
            else
            {
               DebugLogI.WriteLine($"Appsetting \"{APPSETTING_SubscriptionLogPEnabled}\" gefunden, Wert \"{subscriptionLogPParam}\".");
               SubsDebugLogP.DoLogging = (bool)XmlHelper.ConvertStringToDataType(subscriptionLogPParam, SubsDebugLogP.DoLogging);
               DebugLogI.WriteLine($"Appsetting \"{APPSETTING_SubscriptionLogPEnabled}\" interpretiert, SubsDebugLogP.DoLogging={SubsDebugLogP.DoLogging}");
            }
         }
         catch
         {
            // Dann keine Änderung, Logging bleibt aus.
         }
      }


      /// <summary>Teil-Interface für Dummy-Aufruf, um constructors aufzurufen.</summary>
      public static void Initialize()
      {
      }
   }


   /// <summary>Debugausgaben für das Subscriptions-System über DebugLogI.</summary>
   ///
   /// <remarks>Spezielle Debug-Elemente des Subscriptions-Systems.
   /// </remarks>
   public static class SubsDebugLogI
   {
      /// <summary>
      /// Off by default; the "SubscriptionLogIEnabled" setting or a code assignment can turn it on.
      /// </summary>
      public static bool DoLogging = false;

      /// <summary>
      /// Forces the config to be read before this class's first member is used.
      /// </summary>
      static SubsDebugLogI()
      {
         SubsDebugLog.Initialize();
      }

      /// <summary>
      /// Each overload checks the switch on every call, so a change takes effect at once. Arguments
      /// such as interpolated strings are still built by the caller even when logging is off.
      /// </summary>
      public static void WriteLine(object yObj)
      {
         if (DoLogging) DebugLogI.WriteLine(yObj);
      }
      public static void WriteLine(string yMsg)
      {
         if (DoLogging) DebugLogI.WriteLine(yMsg);
      }
      public static void WriteLine(CALNETEC.Common.DebugLog.LogChannel yCh, object yObj)
      {
         if (DoLogging) DebugLogI.WriteLine(yCh, yObj);
      }
      public static void WriteLine(CALNETEC.Common.DebugLog.LogChannel yCh, string yText)
      {
         if (DoLogging) DebugLogI.WriteLine(yCh, yText);
      }
      /// <summary>
      /// Format and arguments are passed through unchanged; formatting happens only in DebugLogI
      /// and only when the switch is on.
      /// </summary>
      public static void WriteLine(string yFormat, params Object[] yPars)
      {
         if (DoLogging) DebugLogI.WriteLine(yFormat, yPars);
      }
      public static void WriteLine(CALNETEC.Common.DebugLog.LogChannel yCh, string yFormat, params Object[] yPars)
      {
         if (DoLogging) DebugLogI.WriteLine(yCh, yFormat, yPars);
      }
   }


   /// <summary>Debugausgaben für das Subscriptions-System über DebugLogP.</summary>
   ///
   /// <remarks>Spezielle Debug-Elemente des Subscriptions-Systems.
   /// </remarks>
   public static class SubsDebugLogP
   {
      /// <summary>
      /// Off by default; the "SubscriptionLogPEnabled" setting or a code assignment can turn it on.
      /// </summary>
      public static bool DoLogging = false;

      /// <summary>
      /// Same config-forcing call as in SubsDebugLogI.
      /// </summary>
      static SubsDebugLogP()
      {
         SubsDebugLog.Initialize();
      }

      /// <summary>
      /// Same gating as in SubsDebugLogI, but the target is DebugLogP.
      /// </summary>
      public static void WriteLine(object yObj)
      {
         if (DoLogging) DebugLogP.WriteLine(yObj);
      }
      public static void WriteLine(string yMsg)
      {
         if (DoLogging) DebugLogP.WriteLine(yMsg);
      }
      public static void WriteLine(CALNETEC.Common.DebugLog.LogChannel yCh, string yText)
      {
         if (DoLogging) DebugLogP.WriteLine(yCh, yText);
      }
      public static void WriteLine(CALNETEC.Common.DebugLog.LogChannel yCh, object yObj)
      {
         if (DoLogging) DebugLogP.WriteLine(yCh, yObj);
      }
      public static void WriteLine(string yFormat, params Object[] yPars)
      {
         if (DoLogging) DebugLogP.WriteLine(yFormat, yPars);
      }
      public static void WriteLine(CALNETEC.Common.DebugLog.LogChannel yCh, string yFormat, params Object[] yPars)
      {
         if (DoLogging) DebugLogP.WriteLine(yCh, yFormat, yPars);
      }
   }


   /// <summary>Debugausgaben für das Subscriptions-System über DebugLogW.</summary>
   ///
   /// <remarks>Spezielle Debug-Elemente des Subscriptions-Systems.
   /// </remarks>
   public static class SubsDebugLogW
   {
      /// <summary>
      /// On by default, and no app setting changes it; only a code assignment can turn it off.
      /// </summary>
      public static bool DoLogging = true;

      static SubsDebugLogW()
      {
         SubsDebugLog.Initialize();
      }


      public static void WriteLine(object yObj)
      {
         if (DoLogging) DebugLogW.WriteLine(yObj);
      }
      public static void WriteLine(string yMsg)
      {
         if (DoLogging) DebugLogW.WriteLine(yMsg);
      }
      public static void WriteLine(CALNETEC.Common.DebugLog.LogChannel yCh, string yText)
      {
         if (DoLogging) DebugLogW.WriteLine(yCh, yText);
      }
      public static void WriteLine(CALNETEC.Common.DebugLog.LogChannel yCh, object yObj)
      {
         if (DoLogging) DebugLogW.WriteLine(yCh, yObj);
      }
      public static void WriteLine(string yFormat, params Object[] yPars)
      {
         if (DoLogging) DebugLogW.WriteLine(yFormat, yPars);
      }
      public static void WriteLine(CALNETEC.Common.DebugLog.LogChannel yCh, string yFormat, params Object[] yPars)
      {
         if (DoLogging) DebugLogW.WriteLine(yCh, yFormat, yPars);
      }
   }

   /// <summary>Debugausgaben für das Subscriptions-System über DebugLogE.</summary>
   ///
   /// <remarks>Spezielle Debug-Elemente des Subscriptions-Systems.
   /// </remarks>
   public static class SubsDebugLogE
   {
      /// <summary>
      /// On by default, and like the W switch it can only be changed in code.
      /// </summary>
      public static bool DoLogging = true;

      static SubsDebugLogE()
      {
         SubsDebugLog.Initialize();
      }

      /// <summary>
      /// Forwards to DebugLogE only while DoLogging is true.
      /// </summary>
      public static void WriteLine(object yObj)
      {
         if (DoLogging) DebugLogE.WriteLine(yObj);
      }
      public static void WriteLine(string yMsg)
      {
         if (DoLogging) DebugLogE.WriteLine(yMsg);
      }
      public static void WriteLine(CALNETEC.Common.DebugLog.LogChannel yCh, object yObj)
      {
         if (DoLogging) DebugLogE.WriteLine(yCh, yObj);
      }
      public static void WriteLine(CALNETEC.Common.DebugLog.LogChannel yCh, string yText)
      {
         if (DoLogging) DebugLogE.WriteLine(yCh, yText);
      }
      public static void WriteLine(string yFormat, params Object[] yPars)
      {
         if (DoLogging) DebugLogE.WriteLine(yFormat, yPars);
      }
      public static void WriteLine(CALNETEC.Common.DebugLog.LogChannel yCh, string yFormat, params Object[] yPars)
      {
         if (DoLogging) DebugLogE.WriteLine(yCh, yFormat, yPars);
      }
   }
}
