/*
 * Keeps string values as files named by id under the local application data folder. Each value is
 * encrypted with Windows DPAPI in CurrentUser scope, so only the same user account can decrypt it.
 * The root folder is created on construction and checked again before each write, in case it was
 * removed in between.
 */
using System.Security.Cryptography;
using System.Text;

namespace Elberix.Flow.Client.Web.Forms;

public class SecureStorage
{
  private string GetFilesRootPath()
  {
    return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "NCWebApp", "Protection");
  }

  public SecureStorage()
  {
    EnsureRootExists();
  }

  private void EnsureRootExists()
  {
    if (!Directory.Exists(GetFilesRootPath()))
    {
      Directory.CreateDirectory(GetFilesRootPath());
    }
  }

  public void SetValue(string id, string value)
  {
    EnsureRootExists();
    byte[] encryptedData = ProtectedData.Protect(
      Encoding.UTF8.GetBytes(value), null, DataProtectionScope.CurrentUser);
    // Writing replaces any existing file for the same id.
    File.WriteAllBytes(GetPath(id), encryptedData);
  }

  public void DeleteKey(string id)
  {
    if (HasKey(id))
    {
      File.Delete(GetPath(id));
    }
  }

  public bool HasKey(string id)
  {
    return File.Exists(GetPath(id));
  }

  /// <summary>
  /// A missing file returns an empty string, and the catch turns read or decryption failures into
  /// the same result, so callers cannot tell a stored empty value from a failure.
  /// </summary>
  public string GetValue(string id)
  {
    try
    {
      if (!HasKey(GetPath(id)))
      {
        return string.Empty;
      }
      
      byte[] decryptedData = System.Security.Cryptography.ProtectedData.Unprotect(
        System.IO.File.ReadAllBytes(GetPath(id)), null, System.Security.Cryptography.DataProtectionScope.CurrentUser);
      return System.Text.Encoding.UTF8.GetString(decryptedData);
    }
    catch
    {
      return string.Empty;
    }
  }

  private string GetPath(string member)
  {
    // The id is used directly as the file name under the root folder.
    return Path.Combine(GetFilesRootPath(), member);
  }
}
