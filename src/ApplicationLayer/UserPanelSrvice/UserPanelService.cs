/*
 * Manages panel user accounts and their permission and channel links, with each method opening its
 * own data context through Base.CreateNewDX, so no context or state is shared between calls. The
 * account methods wrap each outcome in a ResponceModel or ResponceEntityModel carrying IsSuccess
 * and a message, and replace any exception with the generic Catch resource message. The permission
 * methods instead return the exception's own text. GetByUserName, which finds only active,
 * non-deleted users, is the lookup behind GetPermissionUser and IsPermissionUserToPermossionId.
 * The two InsertOUpdate methods replace a user's whole set of links in one SubmitChanges.
 */
namespace ApplicationLayer.UserPanelSrvice
{
    using DomainLayer;
    using InfrastructureLayer.Models.Responce;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class UserPanelService
    {
        #region Method
        /// <summary>
        /// Adds a new user only if no existing row has the same UserName. The check ignores
        /// IsActive and IsDelete, so a soft-deleted or inactive user still blocks its name.
        /// </summary>
        public ResponceModel Insert(UserPanel model)
        {
            try
            {
                var _context = Base.CreateNewDX();
                // The duplicate check and the insert run as two separate steps on the same
                // context.
                var isExist = _context.UserPanels.FirstOrDefault(m => m.UserName == model.UserName);
                if (isExist != null)
                {
                    return new ResponceModel()
                    {
                        IsSuccess = false,
                        Message = "کاربری با این نام کاربری قبلا ثبت نام نموده است."
                    };
                }

                // InsertOnSubmit only queues the row. Nothing is written until SubmitChanges, and
                // a failure there lands in the catch and returns the generic message.
                _context.UserPanels.InsertOnSubmit(model);
                _context.SubmitChanges();
                return new ResponceModel()
                {
                    IsSuccess = true,
                    Message = InfrastructureLayer.Resource.MessageResource.SuccessInsert
                };
            }
            catch (Exception)
            {
                return new ResponceModel()
                {
                    IsSuccess = false,
                    Message = InfrastructureLayer.Resource.MessageResource.Catch
                };
            }
        }

        /// <summary>
        /// Overwrites an existing user, found by Id, with every field of the model, so the caller
        /// must pass a fully populated object. Any field left at its default, such as Password,
        /// Token or CreateDateTime, replaces the stored value.
        /// </summary>
        public ResponceModel Edit(UserPanel model)
        {
            try
            {
                var _context = Base.CreateNewDX();


                var rec = _context.UserPanels.FirstOrDefault(m => m.Id == model.Id);
                if (rec != null)
                {
                    // The clash test excludes the user's own Id, so saving a user under its
                    // current name succeeds. Renaming to a name held by any other row fails, even
                    // if that row is deleted or inactive.
                    if (_context.UserPanels.FirstOrDefault(m => m.UserName == model.UserName && m.Id != model.Id) != null)
                    {
                        return new ResponceModel()
                        {
                            IsSuccess = false,
                            Message = "کاربری با این نام کاربری قبلا ثبت نام نموده است."
                        };
                    }
                    rec.FName = model.FName;
                    rec.LName = model.LName;
                    rec.UserName = model.UserName;
                    rec.Password = model.Password;
                    rec.Role = model.Role;
                    rec.IsActive = model.IsActive;
                    rec.IsDelete = model.IsDelete;
                    rec.Token = model.Token;
                    rec.StoreId = model.StoreId;
                    rec.CreateDateTime = model.CreateDateTime;

                    // Changes to the tracked rec are written here. When no row matches the Id,
                    // nothing is saved and NotFoundRecord is returned.
                    _context.SubmitChanges();
                    return new ResponceModel()
                    {
                        IsSuccess = true,
                        Message = InfrastructureLayer.Resource.MessageResource.SuccessEdit
                    };
                }
                else
                {
                    return new ResponceModel()
                    {
                        IsSuccess = false,
                        Message = InfrastructureLayer.Resource.MessageResource.NotFoundRecord
                    };
                }

            }
            catch (Exception)
            {
                return new ResponceModel()
                {
                    IsSuccess = false,
                    Message = InfrastructureLayer.Resource.MessageResource.Catch
                };
            }
        }

        /// <summary>
        /// Removes the row itself rather than setting IsDelete. An unknown id returns
        /// NotFoundRecord, and a failed delete, such as one blocked by related rows, returns the
        /// generic Catch message.
        /// </summary>
        public ResponceModel Delete(int id)
        {
            try
            {
                var _context = Base.CreateNewDX();
                var rec = _context.UserPanels.FirstOrDefault(m => m.Id == id);
                if (rec != null)
                {
                    _context.UserPanels.DeleteOnSubmit(rec);
                    _context.SubmitChanges();
                    return new ResponceModel()
                    {
                        IsSuccess = true,
                        Message = "آیتم با موفقیت حذف گردید"
                    };
                }
                else
                {
                    return new ResponceModel()
                    {
                        IsSuccess = false,
                        Message = InfrastructureLayer.Resource.MessageResource.NotFoundRecord
                    };
                }

            }
            catch (Exception)
            {
                return new ResponceModel()
                {
                    IsSuccess = false,
                    Message = InfrastructureLayer.Resource.MessageResource.Catch
                };
            }
        }

        /// <summary>
        /// Returns every user row, including inactive and IsDelete-flagged ones. An empty table
        /// still counts as success with an empty list.
        /// </summary>
        public ResponceEntityModel<List<UserPanel>> GetAll()
        {
            try
            {

                var listItem = Base.CreateNewDX().UserPanels.ToList();
                return new ResponceEntityModel<List<UserPanel>>()
                {
                    IsSuccess = true,
                    Entity = listItem,
                };
            }
            catch (Exception)
            {
                return new ResponceEntityModel<List<UserPanel>>()
                {
                    IsSuccess = false,
                    Message = InfrastructureLayer.Resource.MessageResource.Catch
                };
            }
        }

        public ResponceEntityModel<List<UserPanel>> GetAllUsersStore(int storeId)
        {
            try
            {

                // Filters only on StoreId, so a store with no users yields an empty list and
                // IsSuccess true, not a failure.
                var listItem = Base.CreateNewDX().UserPanels.Where(m=>m.StoreId== storeId).ToList();
                return new ResponceEntityModel<List<UserPanel>>()
                {
                    IsSuccess = true,
                    Entity = listItem,
                };
            }
            catch (Exception)
            {
                return new ResponceEntityModel<List<UserPanel>>()
                {
                    IsSuccess = false,
                    Message = InfrastructureLayer.Resource.MessageResource.Catch
                };
            }
        }

        /// <summary>
        /// Unlike GetByUserName, this lookup does not filter on IsActive or IsDelete, so deleted or
        /// inactive users are still returned by Id.
        /// </summary>
        public ResponceEntityModel<UserPanel> GetById(int id)
        {
            try
            {
                var _context = Base.CreateNewDX();
                var rec = _context.UserPanels.FirstOrDefault(m => m.Id == id);
                if (rec != null)
                {
                    return new ResponceEntityModel<UserPanel>()
                    {
                        IsSuccess = true,
                        Entity = rec
                    };
                }
                else
                {
                    return new ResponceEntityModel<UserPanel>()
                    {
                        IsSuccess = false,
                        Message = InfrastructureLayer.Resource.MessageResource.NotFoundRecord
                    };
                }

            }
            catch (Exception)
            {
                return new ResponceEntityModel<UserPanel>()
                {
                    IsSuccess = false,
                    Message = InfrastructureLayer.Resource.MessageResource.Catch
                };
            }
        }

        public ResponceEntityModel<UserPanel> GetByUserName(string userName)
        {
            try
            {
                var _context = Base.CreateNewDX();
                // Only active users whose IsDelete is false match. An inactive or deleted user
                // therefore reads as NotFoundRecord, and the permission checks that call this
                // method treat such a user as having no permissions.
                var rec = _context.UserPanels.FirstOrDefault(m => m.UserName == userName && m.IsActive && m.IsDelete == false);
                if (rec != null)
                {
                    return new ResponceEntityModel<UserPanel>()
                    {
                        IsSuccess = true,
                        Entity = rec
                    };
                }
                else
                {
                    return new ResponceEntityModel<UserPanel>()
                    {
                        IsSuccess = false,
                        Message = InfrastructureLayer.Resource.MessageResource.NotFoundRecord
                    };
                }

            }
            catch (Exception)
            {
                return new ResponceEntityModel<UserPanel>()
                {
                    IsSuccess = false,
                    Message = InfrastructureLayer.Resource.MessageResource.Catch
                };
            }
        }

      

        /// <summary>
        /// Checks credentials in two stages. A row must first match UserName and Password exactly
        /// and not be deleted. Then IsActive decides between success and a separate fixed message,
        /// so the caller can tell an unapproved account from wrong credentials.
        /// </summary>
        public ResponceModel Login(InfrastructureLayer.ViewModels.LoginViewModel model)
        {
            try
            {
                var _context = Base.CreateNewDX();
                // Deleted users never match here, so they get the same NotValidUserNameOrPassword
                // result as a wrong password.
                var rec = _context.UserPanels.FirstOrDefault(m => m.UserName == model.UserName && m.Password == model.Password &&!m.IsDelete);
  
               if(rec!=null)
                {
                    if (rec.IsActive)
                    {
                        // A successful login returns an empty Message and no user data. A caller
                        // needing the user must look it up again, for example with GetByUserName.
                        return new ResponceModel()
                        {
                            IsSuccess = true,
                            Message = ""
                        };
                    }
                    else
                        return new ResponceModel()
                        {
                            IsSuccess = false,
                            Message ="کاربر توسط مدیریت تایید نشده است."
                        };

                }

                 return new ResponceModel()
                    {
                        IsSuccess = false,
                        Message = InfrastructureLayer.Resource.MessageResource.NotValidUserNameOrPassword
                    };

            }
            catch (Exception)
            {
                return new ResponceModel()
                {
                    IsSuccess = false,
                    Message = InfrastructureLayer.Resource.MessageResource.Catch
                };
            }
        }


        #region Method Permission
        /// <summary>
        /// Lists every permission row unfiltered. On failure the raw exception message is returned
        /// instead of the resource text used by the account methods.
        /// </summary>
        public ResponceEntityModel<List<PermissionPanel>> GetAllPermission()
        {
            var result = new ResponceEntityModel<List<PermissionPanel>>();
            try
            {
                var listPermissions = Base.CreateNewDX().PermissionPanels.ToList();
                result.Entity = listPermissions;

                result.IsSuccess = true;
            }
            catch (Exception exp)
            {
                result.IsSuccess = false;
                result.Message = exp.Message;
            }
            return result;
        }
        public ResponceEntityModel<List<PermissionPanel>> GetAllPermissionChild(int fatherId)
        {
            var result = new ResponceEntityModel<List<PermissionPanel>>();
            try
            {
                // Returns the direct children of fatherId only, one level deep. A parent with no
                // children gives an empty list with IsSuccess true.
                var listPermissions = Base.CreateNewDX().PermissionPanels.Where(m=>m.ParentId==fatherId).ToList();
                result.Entity = listPermissions;

                result.IsSuccess = true;
            }
            catch (Exception exp)
            {
                result.IsSuccess = false;
                result.Message = exp.Message;
            }
            return result;
        }
        /// <summary>
        /// Collects the PermissionPanelId of each permission link of an active, non-deleted user.
        /// For example, a user linked to permissions 3 and 7 yields [3, 7]. An inactive, deleted or
        /// unknown user yields IsSuccess false, with the NotFoundRecord message passed through from
        /// GetByUserName.
        /// </summary>
        public ResponceEntityModel<List<int>> GetPermissionUser(string userName)
        {
            var result = new ResponceEntityModel<List<int>>();
            // Permission is set to an empty list up front, while the IDs themselves are returned
            // in Entity.
            result.Permission = new List<int>();

            try
            {
                var respose = GetByUserName(userName);

                if (respose.IsSuccess)
                {
                    List<int> listPermissions = new List<int>();
                    // With a null link collection the user still succeeds with an empty list,
                    // rather than failing.
                    if (respose.Entity.PermissionUserPanels != null)
                    {
                        foreach (var item in respose.Entity.PermissionUserPanels)
                        {
                            listPermissions.Add(item.PermissionPanelId);
                        }
                    }
                    result.Entity = listPermissions;

                    result.IsSuccess = true;
                    result.Message = respose.Message;

                }
                else
                {
                    result.IsSuccess = false;
                    result.Message = respose.Message;

                }
                return result;
            }
            catch (Exception exp)
            {
                result.IsSuccess = false;
                result.Message = exp.Message;
                return result;

            }
        }

        /// <summary>
        /// Reads the link table directly by user id, without loading the user. So unlike
        /// GetPermissionUser, it also returns links for inactive, deleted or nonexistent users,
        /// with an empty list when there are none.
        /// </summary>
        public ResponceEntityModel<List<int>> GetPermissionUserByUserId(int userPanelId)
        {
            var result = new ResponceEntityModel<List<int>>();
            result.Permission = new List<int>();

            try
            {
                var  listPermissions = Base.CreateNewDX().PermissionUserPanels.Where(m => m.UserPanelId == userPanelId).ToList();
                List<int> listPermissionsEntity = new List<int>();
                foreach (var item in listPermissions)
                {
                    listPermissionsEntity.Add(item.PermissionPanelId);
                }
                result.Entity = listPermissionsEntity;

                result.IsSuccess = true;
                return result;
            }
            catch (Exception exp)
            {
                result.IsSuccess = false;
                result.Message = exp.Message;
                return result;

            }
        }

        /// <summary>
        /// Returns true only when GetByUserName finds the user and one of its links has the given
        /// id. With links 3 and 7, id 7 gives true and id 5 gives false. An unknown, inactive or
        /// deleted user gives false.
        /// </summary>
        public bool IsPermissionUserToPermossionId(string userName, int PermossionId)
        {
            var respose = GetByUserName(userName);

            // The null check comes before Any, so a null collection returns false rather than
            // throwing. Any exception from GetByUserName is already absorbed there and shows up as
            // IsSuccess false.
            if (respose.IsSuccess && respose.Entity.PermissionUserPanels != null && respose.Entity.PermissionUserPanels.Any(a=>a.PermissionPanelId== PermossionId))
            {

                return true;
            }
            else
            {

                return false;
            }
        }

        /// <summary>
        /// Replaces all of a user's permission links with the given set. Existing links {1, 2} and
        /// permissions [2, 5] become {2, 5}: every old row is deleted and every new one inserted,
        /// even the unchanged 2.
        /// </summary>
        public ResponceModel InsertOUpdatePermissionUserPanel(int[] permissions, int userpanelId)
        {
            var result = new ResponceModel();
            try
            {
                var _context = Base.CreateNewDX();

                List<PermissionUserPanel> listPermissionUserPanel = new List<PermissionUserPanel>();


                // A null array leaves the new list empty, so the call only removes the user's
                // existing links.
                if (permissions != null)
                {
                    foreach (var item in permissions)
                    {
                        listPermissionUserPanel.Add(new PermissionUserPanel
                        {
                            PermissionPanelId = item,
                            UserPanelId = userpanelId
                        });
                    }
                }

                // Old rows are deleted and new ones inserted in the same SubmitChanges, so the
                // stored set changes in one submit. If that submit throws, the exception text is
                // returned.
                var permissionUserPanel = _context.PermissionUserPanels.Where(m => m.UserPanelId == userpanelId).ToList();
                if (permissionUserPanel.Count() != 0)
                    _context.PermissionUserPanels.DeleteAllOnSubmit(permissionUserPanel);


                // Each array element becomes one row, so a repeated id in permissions produces
                // repeated rows in the insert.
                if (listPermissionUserPanel.Count() != 0)
                    _context.PermissionUserPanels.InsertAllOnSubmit(listPermissionUserPanel);
                _context.SubmitChanges();
                result.IsSuccess = true;
                return result;
            }
            catch (Exception exp)
            {
                result.IsSuccess = false;
                result.Message = exp.Message;

                return result;
            }

        }


        #endregion


        #region Method Permission Channel


        /// <summary>
        /// Returns the ChannelId of each channel link for the user id, read straight from the link
        /// table. The user's own status is not checked, and having no links gives an empty list
        /// with success.
        /// </summary>
        public ResponceEntityModel<List<int>> GetPermissionChannelUserByUserId(int userPanelId)
        {
            var result = new ResponceEntityModel<List<int>>();
            result.Permission = new List<int>();

            try
            {
                var listPermissions = Base.CreateNewDX().UserPanelChannels.Where(m => m.UserPanelId == userPanelId).ToList();
                List<int> listPermissionsEntity = new List<int>();
                foreach (var item in listPermissions)
                {
                    listPermissionsEntity.Add(item.ChannelId);
                }
                result.Entity = listPermissionsEntity;

                result.IsSuccess = true;
                return result;
            }
            catch (Exception exp)
            {
                result.IsSuccess = false;
                result.Message = exp.Message;
                return result;

            }
        }

        /// <summary>
        /// Uses the same replace-all pattern as InsertOUpdatePermissionUserPanel, applied to
        /// channel links. A null or empty array clears all of the user's channels, and old and new
        /// rows go through a single SubmitChanges.
        /// </summary>
        public ResponceModel InsertOUpdatePermissionChannelUserPanel(int[] permissionChannels, int userpanelId)
        {
            var result = new ResponceModel();
            try
            {
                var _context = Base.CreateNewDX();

                List<UserPanelChannel> listPermissionUserPanel = new List<UserPanelChannel>();


                if (permissionChannels != null)
                {
                    foreach (var item in permissionChannels)
                    {
                        listPermissionUserPanel.Add(new UserPanelChannel
                        {
                            ChannelId = item,
                            UserPanelId = userpanelId
                        });
                    }
                }

                // The user's current channel rows are loaded here so they can be queued for
                // deletion before the new set is inserted.
                var permissionUserPanel = _context.UserPanelChannels.Where(m => m.UserPanelId == userpanelId).ToList();
                if (permissionUserPanel.Count() != 0)
                    _context.UserPanelChannels.DeleteAllOnSubmit(permissionUserPanel);


                if (listPermissionUserPanel.Count() != 0)
                    _context.UserPanelChannels.InsertAllOnSubmit(listPermissionUserPanel);
                _context.SubmitChanges();
                result.IsSuccess = true;
                return result;
            }
            catch (Exception exp)
            {
                result.IsSuccess = false;
                result.Message = exp.Message;

                return result;
            }

        }
        #endregion

        #endregion
    }
}
