using System;
using System.Linq;

namespace Core.DAL.Repo
{
    public class SettingsRepository : RepositoryBase
    {
        /// <summary>
        /// The value of the EFTSettings row of that name, null when there is none.
        /// </summary>
        public string GetSettingsValue(string name)
        {
            try
            {
                var setting = DB.EFTSettings.FirstOrDefault(a => a.Name == name);
                if (setting == null)
                {
                    SetNotFound("Setting " + name);
                    return null;
                }
                SetSuccess(name);
                return setting.Value;
            }
            catch (Exception ex)
            {
                SetError(ex);
                return null;
            }
        }
    }
}
