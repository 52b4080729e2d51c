using System;
using Core.DAL.EFTModel;
using Core.Utilities;

namespace Core.DAL.Repo
{
    /// <summary>
    /// Every call sets IsError and Message; failures are caught into them, so callers check
    /// IsError instead of catching. Look-ups that find nothing return null and leave Message
    /// as it was. Repositories share one context when DB is handed on.
    /// </summary>
    public abstract class RepositoryBase
    {
        public EFT_NewEntities DB { get; set; }
        public bool IsError { get; set; }
        public string Message { get; set; }

        protected RepositoryBase()
        {
            DB = new EFT_NewEntities();
        }

        protected void SetSuccess(string message)
        {
            IsError = false;
            Message = message;
        }

        protected void SetNotFound(string what)
        {
            IsError = true;
            Message = DALSettings.Item_Not_Found + ": " + what;
        }

        protected void SetError(Exception ex)
        {
            IsError = true;
            Message = ex.Message;
            for (var inner = ex.InnerException; inner != null; inner = inner.InnerException)
                Message += " >> " + inner.Message;
        }
    }
}
