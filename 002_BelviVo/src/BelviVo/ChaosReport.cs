
namespace BelviVo
{
}
