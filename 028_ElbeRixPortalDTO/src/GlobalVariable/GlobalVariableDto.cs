/*
 * A global variable's id and code on top of the fields of BaseDto.
 */
namespace ElbeRix.Portal.DTO.GlobalVariable
{
    public class GlobalVariableDto: BaseDto
    {
        public int Id { get; set; }
        public string Code { get; set; }
    }
}
