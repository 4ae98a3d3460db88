internal struct tm
{
}
