// ARInit.cs and Test_WWWHelper.cs import RalmeVan.Log but use nothing from it; it only has to
// exist.
namespace RalmeVan.Log
{
}
