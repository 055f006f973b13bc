/*
 * Exercises UserPanelService and OPS_Service on a fresh database. It covers panel users with their
 * login, permissions and channel grants, the visit counter, and operator accounts with their login
 * rules. Panel users are added with a fixed password and read back through GetAll. NewOperator
 * builds operators that are validated and valid until tomorrow, so each login test changes only
 * the one field under test.
 */
using System;
using System.Linq;
using ApplicationLayer;
using ApplicationLayer.UserPanelSrvice;
using DomainLayer;
using InfrastructureLayer.Resource;
using InfrastructureLayer.ViewModels;
using Xunit;

namespace Tests
{
    public class PeopleTests : DatabaseTest
    {
        private readonly UserPanelService panelUsers = new UserPanelService();
        private readonly OPS_Service operators = new OPS_Service();

        private UserPanel AddPanelUser(string userName, bool isActive = true, int? storeId = null)
        {
            panelUsers.Insert(new UserPanel { UserName = userName, Password = "secret", IsActive = isActive, StoreId = storeId, CreateDateTime = DateTime.Now });
            return panelUsers.GetAll().Entity.Single(m => m.UserName == userName);
        }

        [Fact]
        public void PanelUsers_AddEditDeleteAndFind()
        {
            var ali = AddPanelUser("ali", storeId: 1);
            var reza = AddPanelUser("reza", false);
            ali.FName = "علی";
            // The rename of reza to ali is made only on the in-memory object, and the Edit below
            // must refuse it as a duplicate.
            reza.UserName = "ali";

            // The duplicate check ignores case, so "Ali" clashes with the stored "ali".
            Assert.Equal("کاربری با این نام کاربری قبلا ثبت نام نموده است.", panelUsers.Insert(new UserPanel { UserName = "Ali" }).Message);
            Assert.True(panelUsers.Edit(ali).IsSuccess);
            Assert.False(panelUsers.Edit(reza).IsSuccess);
            Assert.Equal("علی", panelUsers.GetById(ali.Id).Entity.FName);
            Assert.Equal("ali", panelUsers.GetAllUsersStore(1).Entity.Single().UserName);
            Assert.True(panelUsers.GetByUserName("ali").IsSuccess);
            // The reza row remains after the refused rename, yet GetByUserName gives no success
            // for it; reza was added inactive.
            Assert.False(panelUsers.GetByUserName("reza").IsSuccess);
            Assert.True(panelUsers.Delete(ali.Id).IsSuccess);
            Assert.Equal(MessageResource.NotFoundRecord, panelUsers.GetById(ali.Id).Message);
            // GetAll still lists the inactive reza once ali is deleted.
            Assert.Equal("reza", panelUsers.GetAll().Entity.Single().UserName);
        }

        [Fact]
        public void PanelLogin_WrongPasswordNotApprovedAndSuccess()
        {
            AddPanelUser("ali");
            AddPanelUser("reza", false);

            Assert.Equal(MessageResource.NotValidUserNameOrPassword, panelUsers.Login(new LoginViewModel { UserName = "ali", Password = "wrong" }).Message);
            // An inactive user with the right password gets the not-approved message, not the
            // wrong-password one.
            Assert.Equal("کاربر توسط مدیریت تایید نشده است.", panelUsers.Login(new LoginViewModel { UserName = "reza", Password = "secret" }).Message);
            Assert.True(panelUsers.Login(new LoginViewModel { UserName = "ali", Password = "secret" }).IsSuccess);
        }

        [Fact]
        public void PanelPermissions_ReadCheckAndReplace()
        {
            var dx = Base.CreateNewDX();
            // The rows get ids 1, 2 and 3, with 2 and 3 as children of 1.
            dx.PermissionPanels.InsertAllOnSubmit(new[] { new PermissionPanel(), new PermissionPanel { ParentId = 1 }, new PermissionPanel { ParentId = 1 } });
            dx.SubmitChanges();
            var ali = AddPanelUser("ali");
            panelUsers.InsertOUpdatePermissionUserPanel(new[] { 1, 2 }, ali.Id);

            // Replacing grants 1, 2 with 1, 3 removes the grant for 2, which the last check
            // confirms.
            Assert.True(panelUsers.InsertOUpdatePermissionUserPanel(new[] { 1, 3 }, ali.Id).IsSuccess);

            Assert.Equal(3, panelUsers.GetAllPermission().Entity.Count);
            Assert.Equal(new[] { 2, 3 }, panelUsers.GetAllPermissionChild(1).Entity.Select(m => m.Id));
            Assert.Equal(new[] { 1, 3 }, panelUsers.GetPermissionUser("ali").Entity.OrderBy(m => m));
            Assert.Equal(new[] { 1, 3 }, panelUsers.GetPermissionUserByUserId(ali.Id).Entity.OrderBy(m => m));
            Assert.True(panelUsers.IsPermissionUserToPermossionId("ali", 3));
            Assert.False(panelUsers.IsPermissionUserToPermossionId("ali", 2));
        }

        [Fact]
        public void PanelUserChannels_ReadAndReplace()
        {
            panelUsers.InsertOUpdatePermissionChannelUserPanel(new[] { 4, 5 }, 1);

            // The new list replaces the old one entirely, and the channel ids need no matching
            // channel rows.
            Assert.True(panelUsers.InsertOUpdatePermissionChannelUserPanel(new[] { 6 }, 1).IsSuccess);

            Assert.Equal(new[] { 6 }, panelUsers.GetPermissionChannelUserByUserId(1).Entity);
        }

        [Fact]
        public void CountUpState_CountsTheDaysVisits()
        {
            operators.CountUpState();
            operators.CountUpState();

            // Two calls leave a single row whose Count is 2.
            Assert.Equal(2, Base.CreateNewDX().StateSite_OPs.Single().Count);
        }

        private User_OP NewOperator(string userName) => new User_OP { UserName = userName, Password = "secret", Validated = true, ValidUntilDate = DateTime.Now.AddDays(1) };

        [Fact]
        public void Operators_AddLowerCasedUpdateDeleteAndFind()
        {
            Assert.Equal("کاربر با موفقیت ثبت شد.", operators.Insert_User(NewOperator("Ali")).Message);
            // The user name check ignores case, and GetByUserName_User("ali") later finds the user
            // added as "Ali".
            Assert.Equal(ErrorMessageResource.UserNameIsDuplicated, operators.Insert_User(NewOperator("ALI")).Message);
            operators.Insert_User(NewOperator("reza"));
            var ali = operators.GetByUserName_User("ali").Entity;
            ali.FName = "علی";

            Assert.True(operators.Update_User(ali).IsSuccess);
            Assert.Equal("علی", operators.GetById_User(ali.Id).Entity.FName);
            Assert.True(operators.Delete_User(ali.Id).IsSuccess);
            // A second delete of the same id reports NotFoundRecord.
            Assert.Equal(ErrorMessageResource.NotFoundRecord, operators.Delete_User(ali.Id).Message);
            Assert.Equal("reza", operators.GetAll_User().Entity.Single().UserName);
        }

        [Fact]
        public void OperatorLogin_RefusalsSuccessWithTokenAndLoginStatus()
        {
            operators.Insert_User(NewOperator("ali"));
            var notValidated = NewOperator("reza");
            notValidated.Validated = false;
            operators.Insert_User(notValidated);
            var expired = NewOperator("sara");
            expired.ValidUntilDate = DateTime.Now.AddDays(-1);
            operators.Insert_User(expired);

            Assert.Equal(ErrorMessageResource.Username_or_password_is_wrong, operators.Login("ali", "wrong").Message);
            Assert.Equal("ثبت نام شما هنوز توسط مدیریت تایید نشده است.", operators.Login("reza", "secret").Message);
            Assert.Equal("اعتبار اکانت شما به پایان رسیده است.", operators.Login("sara", "secret").Message);
            // Login matches "Ali" to the stored "ali", and on success its message is the token
            // saved on the user row.
            var login = operators.Login("Ali", "secret");
            Assert.True(login.IsSuccess);
            Assert.Equal(login.Message, operators.GetByUserName_User("ali").Entity.Token);
            operators.UpdateStatusLoginUser(true, "ali");
            // Once the user is marked as logged in, another login is refused until OfflineAllUser
            // clears the status.
            Assert.Equal("شخص دیگری با این نام کاربری وارد شده است.", operators.Login("ali", "secret").Message);
            Assert.True(operators.OfflineAllUser().IsSuccess);
            Assert.True(operators.Login("ali", "secret").IsSuccess);
        }
    }
}
