/*
 * Wraps the identity verification and server time calls. Each method looks up CertificationService
 * from MServiceManager on every call, hands it this instance with its arguments, and returns the
 * service's ServiceResult. Host is set in the constructor, before any call can pass the instance
 * on.
 */
using System;
using System.Runtime.Serialization.Json;
using System.Threading.Tasks;
using SeldaLor.Models;
using SeldaLor.Services.Core.Common;
using SeldaLor.Services.LogicService;

namespace SeldaLor.Services.Apis
{
    internal sealed class MCertification : AsyncObject
    {
        public MCertification()
        {
            Host = "api.gameportal.example";
        }

        public async Task<ServiceResult> GetCertificationStatusAsync()
        {
            CertificationService inst = MServiceManager.GetService<CertificationService>();
            // ConfigureAwait(false) lets the continuation run off the caller's context, such as
            // the UWP UI thread.
            return await inst.GetCertificationStatusAsync(this).ConfigureAwait(false);
        }

        public async Task<ServiceResult> CertificateAsync(IdDocumentType cardType, string cardId, string realName)
        {
            CertificationService inst = MServiceManager.GetService<CertificationService>();
            return await inst.CertificateAsync(this, cardType, cardId, realName).ConfigureAwait(false);
        }

        public async Task<ServiceResult> GetSystemTimeAsync()
		{
			CertificationService inst = MServiceManager.GetService<CertificationService>();
			return await inst.GetSystemTimeAsync(this).ConfigureAwait(false);
		}
    }
}
