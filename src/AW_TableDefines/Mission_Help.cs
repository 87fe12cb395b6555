namespace AW_TableDefines {
}
