namespace Services.Push
{
}
