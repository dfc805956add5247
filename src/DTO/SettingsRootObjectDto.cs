/*
 * Top-level object of the settings json, wrapping one SettingsDataDto.
 */
namespace PelriFen.Core.DTO
{
    public class SettingsRootObjectDto
    {
        public SettingsDataDto Data { get; set; }
    }
}
