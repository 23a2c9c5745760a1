// The namespace named by "using Lang;" in Boss; nothing is used from it.
namespace Lang
{
}
