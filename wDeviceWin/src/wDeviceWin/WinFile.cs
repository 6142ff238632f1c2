using System.IO;
using wDevicePortable.PlattformImplementations;


namespace wDeviceWin
{
   /// <summary>
   /// Implements IFile by passing each call straight to System.IO.File, so results and exceptions,
   /// for example on a missing file, are those of File.
   /// </summary>
   class WinFile: IFile
   {
      public bool Exists(string file)
      {
         return File.Exists(file);
      }

      public byte[] ReadAllBytes(string file)
      {
         return File.ReadAllBytes(file);
      }

      public string  ReadAllText(string file)
      {
         return File.ReadAllText(file);
      }

      public void WriteAllBytes(string file, byte[] data)
      {
         File.WriteAllBytes(file, data);
      }
   }
}
