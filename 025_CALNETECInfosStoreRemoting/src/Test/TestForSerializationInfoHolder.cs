/*
 * Round-trips an empty InfoSettingsCollection, wrapped in a SerializationInfoHolder, through
 * BinaryFormatter in a memory stream. It checks nothing about the result, so the only sign of
 * failure is an exception from Serialize or Deserialize.
 */
namespace CALNETEC.Infos.Store.Remoting.Test
{
  using System.Runtime.Serialization.Formatters.Binary;
  using System.IO;

  using CALNETEC.Common.Serialization;
  using CALNETEC.Infos.Store;
  using CALNETEC.Infos.Store.Remoting;
  
  /// <summary>
  /// Summary description for TestForSerializationInfoHolder.
  /// </summary>
  public class TestForSerializationInfoHolder
  {

    public static void Main()
    {
      InfoSettingsCollection lInfoSettingsCollection = new InfoSettingsCollection();
      SerializationInfoHolder lSerInfoHolder=new SerializationInfoHolder(lInfoSettingsCollection);
      
      MemoryStream lMStream = new MemoryStream();
      BinaryFormatter lFormater = new BinaryFormatter();
      lFormater.Serialize (lMStream, lSerInfoHolder);
      // Serialize leaves the stream position at the end, so without this rewind Deserialize would
      // find no data and throw.
      lMStream.Seek (0, SeekOrigin.Begin);
      
      // The deserialized object is discarded; reaching this line without an exception is the whole
      // test.
      lFormater.Deserialize (lMStream);
      
    }
    
  }
}
