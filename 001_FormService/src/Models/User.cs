/*
 * Plain holder for a username, password and role string.
 */
namespace FormService.Models
{
    public class User
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public string Role { get; set; }
    }
}
