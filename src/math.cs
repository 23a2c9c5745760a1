// The namespace named by "using math;" in MainForm and GameOverForm; nothing is used from it.
namespace math
{
}
