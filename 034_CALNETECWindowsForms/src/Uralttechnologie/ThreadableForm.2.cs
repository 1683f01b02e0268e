/*
 * Declares the handler delegate that takes a sender and ThreadableFormInvokeArgs.
 */
using System.Security.Cryptography;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Uralttechnologie
{
    public delegate void ThreadableFormInvokeHandler(object sender, ThreadableFormInvokeArgs args);
}
