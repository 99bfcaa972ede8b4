// Stand-in for HP's IXVEVO.SUDFClient library: only what HPUpdateConsole calls.
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace IXVEVO.SUDFClient.Common
{
    public static class FileValidator
    {
        public static bool VerifyHPSignature(string filePath)
        {
            try
            {
                var certificate = new X509Certificate2(X509Certificate.CreateFromSignedFile(filePath));
                return certificate.Subject.Split(',').Any(part => part.Trim() == "O=HP Inc.") && certificate.Verify();
            }
            catch
            {
                return false;
            }
        }
    }
}
