// Stand-in for the shop's sign-in service: a membership provider and a profile provider over the
// table Member (stubs/members.sql) in the shop's MariaDB, named by the provider's
// connectionStringName. Only what the Login control and the cart's pages call works; every other
// member throws NotSupportedException.
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Web.Profile;
using System.Web.Security;
using MySqlConnector;

namespace Stubs
{
    internal static class Member
    {
        /// <summary>
        /// Runs sql with the values as @p0, @p1, ... and returns the first column of its first row.
        /// </summary>
        internal static object Scalar(string connectionString, string sql, params object[] values)
        {
            using (MySqlConnection connection = new MySqlConnection(connectionString))
            using (MySqlCommand command = new MySqlCommand(sql, connection))
            {
                for (int i = 0; i < values.Length; i++)
                {
                    command.Parameters.AddWithValue("@p" + i, values[i]);
                }
                connection.Open();
                return command.ExecuteScalar();
            }
        }

        internal static string ConnectionString(NameValueCollection config)
        {
            return ConfigurationManager.ConnectionStrings[config["connectionStringName"]].ConnectionString;
        }
    }

    public class MemberMembershipProvider : MembershipProvider
    {
        private string connectionString;

        public override void Initialize(string name, NameValueCollection config)
        {
            connectionString = Member.ConnectionString(config);
            base.Initialize(name, config);
        }

        public override bool ValidateUser(string username, string password)
        {
            return Member.Scalar(connectionString, "SELECT 1 FROM Member WHERE UserName = @p0 AND Password = @p1", username, password) != null;
        }

        public override MembershipUser GetUser(string username, bool userIsOnline)
        {
            object email = Member.Scalar(connectionString, "SELECT Email FROM Member WHERE UserName = @p0", username);
            if (email == null)
            {
                return null;
            }
            return new MembershipUser(Name, username, username, (string)email, null, null, true, false,
                DateTime.MinValue, DateTime.MinValue, DateTime.MinValue, DateTime.MinValue, DateTime.MinValue);
        }

        public override string ApplicationName { get; set; }
        public override bool EnablePasswordReset => throw new NotSupportedException();
        public override bool EnablePasswordRetrieval => throw new NotSupportedException();
        public override int MaxInvalidPasswordAttempts => throw new NotSupportedException();
        public override int MinRequiredNonAlphanumericCharacters => throw new NotSupportedException();
        public override int MinRequiredPasswordLength => throw new NotSupportedException();
        public override int PasswordAttemptWindow => throw new NotSupportedException();
        public override MembershipPasswordFormat PasswordFormat => throw new NotSupportedException();
        public override string PasswordStrengthRegularExpression => throw new NotSupportedException();
        public override bool RequiresQuestionAndAnswer => throw new NotSupportedException();
        public override bool RequiresUniqueEmail => throw new NotSupportedException();
        public override bool ChangePassword(string username, string oldPassword, string newPassword) => throw new NotSupportedException();
        public override bool ChangePasswordQuestionAndAnswer(string username, string password, string newPasswordQuestion, string newPasswordAnswer) => throw new NotSupportedException();
        public override MembershipUser CreateUser(string username, string password, string email, string passwordQuestion, string passwordAnswer, bool isApproved, object providerUserKey, out MembershipCreateStatus status) => throw new NotSupportedException();
        public override bool DeleteUser(string username, bool deleteAllRelatedData) => throw new NotSupportedException();
        public override MembershipUserCollection FindUsersByEmail(string emailToMatch, int pageIndex, int pageSize, out int totalRecords) => throw new NotSupportedException();
        public override MembershipUserCollection FindUsersByName(string usernameToMatch, int pageIndex, int pageSize, out int totalRecords) => throw new NotSupportedException();
        public override MembershipUserCollection GetAllUsers(int pageIndex, int pageSize, out int totalRecords) => throw new NotSupportedException();
        public override int GetNumberOfUsersOnline() => throw new NotSupportedException();
        public override string GetPassword(string username, string answer) => throw new NotSupportedException();
        public override MembershipUser GetUser(object providerUserKey, bool userIsOnline) => throw new NotSupportedException();
        public override string GetUserNameByEmail(string email) => throw new NotSupportedException();
        public override string ResetPassword(string username, string answer) => throw new NotSupportedException();
        public override bool UnlockUser(string userName) => throw new NotSupportedException();
        public override void UpdateUser(MembershipUser user) => throw new NotSupportedException();
    }

    /// <summary>
    /// Each profile property is the Member column of the same name.
    /// </summary>
    public class MemberProfileProvider : ProfileProvider
    {
        private string connectionString;

        public override void Initialize(string name, NameValueCollection config)
        {
            connectionString = Member.ConnectionString(config);
            base.Initialize(name, config);
        }

        public override SettingsPropertyValueCollection GetPropertyValues(SettingsContext context, SettingsPropertyCollection properties)
        {
            SettingsPropertyValueCollection values = new SettingsPropertyValueCollection();
            foreach (SettingsProperty property in properties)
            {
                object value = Member.Scalar(connectionString, "SELECT `" + property.Name + "` FROM Member WHERE UserName = @p0", context["UserName"]);
                values.Add(new SettingsPropertyValue(property) { PropertyValue = value is DBNull ? null : value, IsDirty = false });
            }
            return values;
        }

        public override void SetPropertyValues(SettingsContext context, SettingsPropertyValueCollection values)
        {
            foreach (SettingsPropertyValue value in values)
            {
                if (value.IsDirty)
                {
                    Member.Scalar(connectionString, "UPDATE Member SET `" + value.Name + "` = @p0 WHERE UserName = @p1", value.PropertyValue, context["UserName"]);
                }
            }
        }

        public override string ApplicationName { get; set; }
        public override int DeleteProfiles(ProfileInfoCollection profiles) => throw new NotSupportedException();
        public override int DeleteProfiles(string[] usernames) => throw new NotSupportedException();
        public override int DeleteInactiveProfiles(ProfileAuthenticationOption authenticationOption, DateTime userInactiveSinceDate) => throw new NotSupportedException();
        public override int GetNumberOfInactiveProfiles(ProfileAuthenticationOption authenticationOption, DateTime userInactiveSinceDate) => throw new NotSupportedException();
        public override ProfileInfoCollection GetAllProfiles(ProfileAuthenticationOption authenticationOption, int pageIndex, int pageSize, out int totalRecords) => throw new NotSupportedException();
        public override ProfileInfoCollection GetAllInactiveProfiles(ProfileAuthenticationOption authenticationOption, DateTime userInactiveSinceDate, int pageIndex, int pageSize, out int totalRecords) => throw new NotSupportedException();
        public override ProfileInfoCollection FindProfilesByUserName(ProfileAuthenticationOption authenticationOption, string usernameToMatch, int pageIndex, int pageSize, out int totalRecords) => throw new NotSupportedException();
        public override ProfileInfoCollection FindInactiveProfilesByUserName(ProfileAuthenticationOption authenticationOption, string usernameToMatch, DateTime userInactiveSinceDate, int pageIndex, int pageSize, out int totalRecords) => throw new NotSupportedException();
    }
}
