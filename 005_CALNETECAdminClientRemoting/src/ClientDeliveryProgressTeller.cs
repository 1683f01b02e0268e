/*
 * Abstract progress callback for file-set deliveries; because it derives from MarshalByRefObject,
 * remote callers invoke TellProgress on the original object.
 */
namespace CALNETEC.AdminClient.Remoting {

    using System;

    using Common = CALNETEC.Common;
    using FileDelivery = CALNETEC.FileDelivery;
    using Remoting = CALNETEC.FileDelivery.Remoting;

    public abstract class ClientDeliveryProgressTeller : MarshalByRefObject {

		public abstract void TellProgress(object sender, Remoting.FileSetDeliveryProgressArgs e);

	}
}
