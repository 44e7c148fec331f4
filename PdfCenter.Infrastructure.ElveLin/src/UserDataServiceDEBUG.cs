/*
 * An IUserDataService that never opens a connection: each call builds a new DiagnosisUserDto with
 * fixed text values and logs warnings before and after, so its use shows up in the log.
 */
using Common.Logging;
using PdfCenter.Domain.DiagnosisApplication;
using PdfCenter.Domain.Model;
using System.Reflection;
using System.Threading.Tasks;

namespace PdfCenter.Infrastructure.ElveLin
{
    public class UserDataServiceDEBUG : IUserDataService
    {
        private static readonly ILog Logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod()?.DeclaringType);

        public async Task<DiagnosisUserDto> GetCurrentUserData()
        {
            Logger.Warn($"Enter GetCurrentUserData in DEBUG MODE. A fix data set will be returned!");
            // Task.Run builds the object on a thread-pool thread, which gives the async method
            // something to await; the values depend on no input.
            DiagnosisUserDto userData = await Task.Run(CreateDebugUserData);
            Logger.Warn($"Result: {userData}");
            return userData;
        }

        private DiagnosisUserDto CreateDebugUserData()
        {
            return new DiagnosisUserDto()
            {
                WsCode = "Debug_WsCode_05000",
                CompanyId = "Debug_CompanyId_GC0000001",
                OrderNr = "Debug_OrderNr",
                OutletId = "Debug_OutletId_GS0000001",
                RetailerId = "Debug_RetailerId_SAMPLE",
                UserEMail = "Debug_UserEMail",
                UserFirstName = "Debug_UserFirstName",
                UserId = "Debug_UserId",
                UserLastName = "Debug_UserLastName",
                UserTelno = "Debug_UserTelno"
            };

        }
    }
}
