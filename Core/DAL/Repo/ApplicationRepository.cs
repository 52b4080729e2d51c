/*
 * Reads the return reasons of one group. An unknown group and a failed query both give an empty
 * list, and only IsError tells them apart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.DAL.EFTModel;

namespace Core.DAL.Repo
{
    public class ApplicationRepository : RepositoryBase
    {
        public List<ReturnReason> GetReturnReasonsByGroupList(string groupName)
        {
            try
            {
                IsError = false;
                return DB.ReturnReasons.Where(a => a.GroupName == groupName).ToList();
            }
            catch (Exception ex)
            {
                SetError(ex);
                return new List<ReturnReason>();
            }
        }
    }
}
