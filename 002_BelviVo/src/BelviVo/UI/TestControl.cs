/*
 * Declares an empty Panel subclass with no members of its own.
 */
namespace BelviVo.UI
{
  
  using Eto.Drawing;
  using Eto.Forms;

  public class TestControl : Panel
  {
   
  }
}
