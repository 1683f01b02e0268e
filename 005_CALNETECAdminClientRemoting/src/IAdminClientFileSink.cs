/*
 * Contract that supplies a Stream for each file name given to CreateFile.
 */
namespace CALNETEC.AdminClient.Remoting {
    using System.IO;

    public interface IAdminClientFileSink {

        Stream CreateFile(string yFileName); 

    }
}
